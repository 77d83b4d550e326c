/*
 * Deals area damage to every character within radius of a source object, skipping the attacker,
 * with damage and hit-back falling off linearly with distance. The object destroys itself half a
 * second after Start, so ApplyDamage must be called before then.
 */
using UnityEngine;

public class AOEAttenuationDamage : MonoBehaviour
{
	public float radius = 4f;

	public float baseHitBack = 2f;

	public float hitAttenuation = 0.5f;

	public int damageAttenuation = 2;

	private void Start()
	{
		Destroy(base.gameObject, 0.5f);
	}

	public void ApplyDamage(int baseDamage, GameObject source, GameObject attacker)
	{
		var characters = CharacterArray.GetRangeCharacters(source, this.radius);
		for (int i = 0; i < characters.Count; i++)
		{
			// The attacker is never hit by its own blast; with a null attacker every character in
			// range is hit.
			if (!ReferenceEquals(attacker, null) && characters[i].m_object.GetInstanceID() == attacker.GetInstanceID())
				continue;

			GameObject target = characters[i].m_object;
			Transform trans = target.transform;
			Vector3 direction = (trans.position - source.transform.position);
			DamageManager damageCompoment = trans.gameObject.GetComponent<DamageManager>();
			// Damage and hit-back fall off with the distance from the source: damageAttenuation
			// and hitAttenuation are lost per unit.
			float distance = direction.magnitude;

			if (damageCompoment)
			{
				// With baseDamage 10 at distance 3, damage is 10 - (int)6 = 4 and hit-back is
				// max(0, 2 - 1.5) = 0.5.
				damageCompoment.ApplayDamage(baseDamage - (int)(damageAttenuation * distance),
					direction.normalized * Mathf.Max(0f, baseHitBack - hitAttenuation * distance), attacker);
				if (attacker)
				{
					attacker.GetComponent<CharacterAttack>().ApplyCommonAttackEffect(target, CharacterAttack.AttackType.Ranged);
					attacker.SendMessage("OnApplyHitBack", target);
				}
			}
		}
	}
}
