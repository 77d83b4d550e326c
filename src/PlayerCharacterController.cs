using UnityEngine;

/// <summary>
/// The player's input: the movement axes move the player's character (MainUI.playerManager) and
/// the "Fire1" button attacks; while the player is dead the same axes move the ghost the orbit
/// camera follows; the HUD's skill button casts the character's skill. Keep it on an object that
/// outlives the character, since the respawn reads its Ghost.
/// </summary>
public class PlayerCharacterController : MonoBehaviour
{
    [HideInInspector]
    public Vector3 direction;
    [HideInInspector]
    public CharacterController Ghost;
    public OrbitGameObject orbit;
    public float GhostSpeed = 8f;
    public float FlashSpeed = 60f;

    void Start()
    {
        if (orbit == null)
        {
            orbit = FindObjectOfType<OrbitGameObject>();
        }
        UIEventListener.Get(MainUI.Instance.m_skillButton.gameObject).onClick = OnSkill;
    }

    /// <summary>
    /// The HUD's skill button: the character casts its skill (none in the normal form).
    /// </summary>
    void OnSkill(GameObject button)
    {
        CharacterSystem cs = character;
        if (cs)
        {
            cs.GetComponent<CharacterSkillBase>().DeployWithAttacking();
        }
    }

    private CharacterSystem character
    {
        get
        {
            PlayerManager pm = MainUI.Instance ? MainUI.Instance.playerManager : null;
            return pm ? pm.character : null;
        }
    }

    void Update()
    {
        direction = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        if (direction.magnitude > 1f)
        {
            direction.Normalize();
        }

        if (Ghost)
        {
            Ghost.Move(direction * GhostSpeed * Time.deltaTime);
            return;
        }

        CharacterSystem cs = character;
        if (cs == null || cs.IsDead)
        {
            return;
        }
        cs.Moving(direction, 1f);
        if (Input.GetButton("Fire1"))
        {
            cs.Attack();
        }
    }

    /// <summary>
    /// The dash: CharacterMotor.Jump pushes the character forward for its flash time.
    /// </summary>
    public void FlashMove()
    {
        CharacterSystem cs = character;
        if (cs && !cs.IsDead)
        {
            cs.motor.Jump(FlashSpeed);
        }
    }
}
