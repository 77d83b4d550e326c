/*
 * Turns a character into a bubble once its HP falls to FatConfig's last-step threshold, and brings
 * it back out when HP rises above that threshold. It tracks the phases through the begin and end
 * flags of the character's FatSwitch. On entry it activates FatSFX and Bubble, hides the model
 * objects, calls GoIntoBubble and sets HP to 0. On exit it restores a special avatar, the
 * energy-up model or the normal model, sets end and adds back part of HPmax. While fatting, it
 * runs FatTest against nearby characters every frame once invincibleTime has passed. MeshToString
 * and MeshToFile are separate static helpers that write a mesh as OBJ text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;

public class FatEffect : MonoBehaviour
{
    float invinciblePassTime = 0;

    public float invincibleTime = 0.5f;
    public GUISkin Skin;
    public Texture2D FatIcon;
	public GameObject FatSFX;
    public GameObject FatHitSFX;
    public bool ShowFatIcon = true;
    
    public Vector3[] vecs;
    public Vector3[] normals;

    bool change = false;
    public SkinnedMeshRenderer r, Er;
    public FatConfig fatconfig;

    public Material m_mat;
    public Material m_tmat;
    public bool isSet = false;
    GameObject Owner = null;

    int m_lastStep = 0;

    CharacterStatus character;
    CharacterSystem m_system;

    public GameObject Bubble;
    public GameObject C;
    public GameObject EC;
    public GameObject Bone;

    /// <summary>
    /// Update uses character and m_system without null checks, so this component must sit under a
    /// CharacterStatus and a CharacterSystem.
    /// </summary>
    void Start()
    {
        Owner = gameObject;

        if (gameObject.GetComponentInParent<CharacterStatus>())
        {
            character = gameObject.GetComponentInParent<CharacterStatus>();
        }
        if(gameObject.GetComponentInParent<CharacterSystem>())
        {
            m_system = gameObject.GetComponentInParent<CharacterSystem>();
        }

        //仅有一个
        fatconfig = GameObject.FindObjectOfType<FatConfig>();
    }

    /// <summary>
    /// Caches the first material of each renderer and takes each renderer's GameObject as C or EC,
    /// the objects Update hides and shows.
    /// </summary>
    public void ResetRenderer()
    {
        if (r)
        {
            m_mat = r.materials[0];
            C = r.gameObject;
        }

        if (Er)
        {
            m_tmat = Er.materials[0];
            EC = Er.gameObject;
        }
    }

    /// <summary>
    /// Records the step for the given HP. Update passes that step to GetFatRate.
    /// </summary>
    public void OnChangeStep(float _value, float _Max)
    {
        int _current = FatConfig.RevertStep(_value, _Max);

        if (m_lastStep != _current)
        {
            m_lastStep = _current;
        }
    }

    bool m_showFatIcon = false;
    bool hasSound = false;
    void Update()
    {
        m_showFatIcon = FatConfig.isLastStep(character.HP, character.HPmax);

		if (m_showFatIcon) 
		{
            // The entry steps run only when begin and end are not both set.
            if (!character.fatSwitch.hasShownFatSFX)
			{
				// An inactive FatSFX is what allows entry, so the bubble setup below runs once per
				// entry.
				if (!FatSFX.activeInHierarchy)
				{
					FatSFX.SetActive (true);                    
                    FatRate rate = fatconfig.GetFatRate(m_lastStep);
                    if(rate != null)
                    {
                        ResetRenderer();
                        if(Bubble && !Bubble.activeInHierarchy)
                        {
                            Bubble.SetActive(true);
                        }
                        var cs = m_system;
                        if (cs != null)
                        {
                            cs.GoIntoBubble();

                        }
                        if (C && C.activeInHierarchy) { C.SetActive(false); }
                        if (EC && EC.activeInHierarchy) { EC.SetActive(false); }
                        if (Bone && Bone.activeInHierarchy) { Bone.SetActive(false); }
                    }
                    // HP is forced to 0 on entry.
                    character.HP = 0;
				}

                character.fatSwitch.begin = true;

                if (!hasSound)
                {
                    AudioController.Play("BeBubble", transform.position, transform);
                    hasSound = true;
                }
			}			
		}
		else 
		{
            
			if (!character.fatSwitch.hasShownFatSFX)
			{
				if (FatSFX.activeInHierarchy)
				{
					FatSFX.SetActive (false);
                    ResetRenderer();
				}
				
				// The exit runs only after an entry has set begin.
				if (character.fatSwitch.begin)
				{
                    if (Bubble && Bubble.activeInHierarchy)
                    {
                        Bubble.SetActive(false);
                    }

                    // Monsters skip model restoration and only get the flag and HP updates below.
                    if (!character.gameObject.CompareTag("Monster"))
                    {
                        var cs = m_system;
                        bool backToSpecialAvatar = false;
                        if (cs != null)
                        {
                            // A true result means CharacterSystem restored a special avatar, and
                            // the energy and normal restores are skipped.
                            backToSpecialAvatar = cs.FromBubbleToSpecialAvatar();
                        }

                        if (!backToSpecialAvatar)
                        {
                            if (character.character.m_energy.m_energying)
                            {
                                cs = m_system;
                                cs.FromBubbleToEnergyUp();

                                if (EC != null)
                                {
                                    EC.SetActive(true);
                                }
                            }
                            else
                            {
                                cs = m_system;
                                cs.FromBubbleToNormal();
                                if (C != null) { C.SetActive(true); }

                                if (Bone)
                                {
                                    Bone.SetActive(true);
                                }
                            }
                        }

                    }

					character.fatSwitch.end = true;
					invinciblePassTime = 0;
				    hasSound = false;
					// For example, with HPmax 100 and FAT_RECOVER_HP 0.3, HP gains 30, with the
					// product truncated to an int.
					character.HP += (int)(character.HPmax * Const.Inst.FAT_RECOVER_HP);
					OnChangeStep(character.HP, character.HPmax);
				}
			}
			else
			{
				character.fatSwitch.begin = false;
				character.fatSwitch.end = false;
			}
		}
		
        // When no sub-avatar is active and the character is not fatting, the model for the current
        // energy state is shown again each frame in case it was hidden.
        if (m_system.activeSubAvatar == null && !character.fatSwitch.isFatting)
        {
            if (character.character.m_energy && character.character.m_energy.m_energying)
            {
                if (EC != null && !EC.activeInHierarchy) { EC.SetActive(true); }
            }
            else
            {
                if (C != null && !C.activeInHierarchy) { C.SetActive(true); }

                if (Bone)
                {
                    Bone.SetActive(true);
                }
            }
        }

        if(m_system.characterStatus.fatSwitch.isFatting)
        {
            // The timer grows only while fatting and is reset on exit. Once it reaches
            // invincibleTime, FatTest runs every frame until fatting ends.
            invinciblePassTime += Time.deltaTime;
            if (invinciblePassTime >= invincibleTime)
            {              
                FatTest();
            }
        }
    }
	
	public void FatTest()
	{
        if (character.character.IsDead)
        {
            return;
        }

        // A monster ignores other monsters, while any other character checks every target in
        // range.
        bool isMonster = gameObject.CompareTag("Monster");

        LevelEffect level = GameManager.levelEffectConfig.GetLevelEffect(character.LEVEL);
        // The search radius comes from the model size configured for the character's level.
        List<CharacterCast> targets = CharacterArray.GetRangeCharacters(Owner, level.m_modelSize);

        for (int i = 0; i < targets.Count; i++)
        {
            CharacterCast cast = targets[i];

            if (isMonster == true && cast.gameObject.CompareTag("Monster"))
                continue;

            GameObject curObj = cast.m_object;
            CharacterStatus status = curObj.gameObject.GetComponent<CharacterStatus>();

            // For a target that is not fatting, Dead is called on this component's own character,
            // and FatHitSFX is spawned at this transform and destroyed after 2 seconds.
            if (status != null &&
                !status.fatSwitch.isFatting &&
                !character.character.IsDead)
            {
                character.Dead();

                if (FatHitSFX)
                {
                    GameObject sfx = GameObject.Instantiate(FatHitSFX, transform.position, transform.rotation);
                    Destroy(sfx, 2);
                }
            }
        }
	}

    /// <summary>
    /// The using block disposes the writer, so the file is flushed and closed even if writing
    /// throws.
    /// </summary>
    public static void MeshToFile(MeshFilter mf, string filename, float scale)
    {
        using (StreamWriter sw = new StreamWriter(filename))
        {
            sw.Write(MeshToString(mf, scale));
        }
    }

    /// <summary>
    /// Produces OBJ text with an mtllib line, a group named after the filter, scaled vertices,
    /// per-vertex UVs and faces for each submesh. The material's main texture offset and scale are
    /// applied to UVs not used by submesh 1.
    /// </summary>
    public static string MeshToString(MeshFilter mf, float scale)
    {
        Mesh m = mf.mesh;
        Material[] mats = mf.GetComponent<Renderer>().sharedMaterials;

        Vector2 meshUV = mf.GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
        Vector2 meshScale = mf.GetComponent<Renderer>().material.GetTextureScale("_MainTex");

        StringBuilder sb = new StringBuilder();

        sb.Append("mtllib design.mtl").Append("\n");
        sb.Append("g ").Append(mf.name).Append("\n");

        //Vertex
        foreach (Vector3 v in m.vertices)
        {
            // Y and z are swapped on output. InvariantCulture keeps the decimal point as '.'
            // whatever the system locale.
            sb.Append(string.Format(CultureInfo.InvariantCulture, "v {0} {1} {2}\n", v.x * scale, v.z * scale, v.y * scale));
        }
        sb.Append("\n");

        Dictionary<int, int> edgeDic = new Dictionary<int, int>();
        // Collects every vertex index used by submesh 1. Those vertices keep their raw UVs below.
        if (m.subMeshCount > 1)
        {
            int[] mLogoTriangle = m.GetTriangles(1);
            for (int i = 0; i < mLogoTriangle.Length; i += 3)
            {
                if (!edgeDic.ContainsKey(mLogoTriangle[i]))
                {
                    edgeDic.Add(mLogoTriangle[i], 1);
                }
                if (!edgeDic.ContainsKey(mLogoTriangle[i+1]))
                {
                    edgeDic.Add(mLogoTriangle[i+1], 1);
                }
                if (!edgeDic.ContainsKey(mLogoTriangle[i+2]))
                {
                    edgeDic.Add(mLogoTriangle[i+2], 1);
                }
            }
        }

        //UV
        for (int i = 0; i != m.uv.Length; i++)
        {
            // For example, a UV of (0.5, 0.5) with scale (2, 2) and offset (0.1, 0) becomes (1.1,
            // 1.0).
            Vector2 v = Vector2.Scale(m.uv[i], meshScale) + meshUV;
            //使用Logo的UV坐标
            if (edgeDic.ContainsKey(i))
            {
                sb.Append(string.Format(CultureInfo.InvariantCulture, "vt {0} {1}\n", m.uv[i].x, m.uv[i].y));                
            }
            else
            {
                sb.Append(string.Format(CultureInfo.InvariantCulture, "vt {0} {1}\n", v.x, v.y));                
            }
        }

        for (int mat = 0; mat < m.subMeshCount; mat++)
        {
            sb.Append("\n");
            // Submesh 0 gets Material_design and submesh 1 gets Material_logo. Any later submesh
            // writes no usemtl line, so it keeps Material_logo.
            if (mat == 0)
            {
                sb.Append("usemtl ").Append("Material_design").Append("\n");
            }
            if (mat == 1)
            {
                sb.Append("usemtl ").Append("Material_logo").Append("\n");
            }
            int[] triangles = m.GetTriangles(mat);
            for (int i = 0; i < triangles.Length; i += 3)
            {
                // OBJ indices start at 1. The same number serves for vertex and texture coordinate
                // because one UV line was written per vertex.
                sb.Append(string.Format("f {0}/{0} {1}/{1} {2}/{2}\n",
                    triangles[i] + 1, triangles[i + 1] + 1, triangles[i + 2] + 1));
            }
        }
        return sb.ToString();
    }
}
