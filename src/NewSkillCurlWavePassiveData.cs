/*
 * Holds the inspector-set parameters of the healing wave: the effect name, the first-heal delay in
 * seconds, the heal period, and the fraction of max HP per heal.
 */
using UnityEngine;

public class NewSkillCurlWavePassiveData : NewSkillGeneralData
{
	[Space(2)]
	[Header("治疗波持续特效")]
	public string applyGameObjectName;

	[Space(2)]
	[Header("治疗波--持续时间")]
	public float time = 3.0f;
	[Space(2)]
	[Header("治疗波--触发周期")]
	public float interval = 1.0f;
	[Space(2)]
	[Header("治疗波--单次回复比率")]
	public float radio = 0.1f;
}
