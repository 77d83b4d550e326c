using UnityEngine;

/// <summary>
/// The camera: keeps Data's offset from Target and looks at it, shifted by ShakeVal. It stays put
/// without a target or while NavTestCtrl drives it (bNavTestMode).
/// </summary>
public class OrbitGameObject : Orbit
{
    public GameObject Target;
    public Behaviour imageEffect;
    public Vector3 ShakeVal;
    public bool bNavTestMode;

    protected override void Update()
    {
        if (bNavTestMode || Target == null)
            return;
        transform.position = Target.transform.position + Data.Position;
        transform.LookAt(Target.transform.position);
        transform.position += ShakeVal;
    }
}
