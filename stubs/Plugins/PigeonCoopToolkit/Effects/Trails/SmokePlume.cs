// Stand-in for PigeonCoopToolkit's SmokePlume trail effect: holds the force applied to its smoke; draws nothing.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    public class SmokePlume : MonoBehaviour
    {
        public Vector3 ConstantForce = Vector3.zero;
    }
}
