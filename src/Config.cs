/*
 * Plain class of public fields with no methods or logic.
 */
using UnityEngine;

public class Config {
	public string TemplateID;
	public int DamageSettlementTime;
	public int[] BirthPosition;
	public float BirthAngle;
	public float MoveAngle;
	public float RotateSpeed;
}
