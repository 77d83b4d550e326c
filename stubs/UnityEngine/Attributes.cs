// Stand-in for the Unity engine: script attributes (inspector hints, RequireComponent, RPC) and ISerializationCallbackReceiver.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        /// <summary>
        /// Only one required type is taken here, while Unity also has constructors for two and
        /// three.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public abstract class PropertyAttribute : Attribute { }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;
        public SpaceAttribute() : this(8f) { }
        public SpaceAttribute(float height) { this.height = height; }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public sealed class HideInInspector : Attribute { }
    public sealed class SerializeField : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class RPC : Attribute { }

    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) { menuItem = itemName; }
    }

    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name is dropped here, while Unity keeps it.
        /// </summary>
        public AddComponentMenu(string menuName) { }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
