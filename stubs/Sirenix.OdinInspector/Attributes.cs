// A stand-in for the Odin Inspector attributes that the game's scripts use. They only steer
// Unity's inspector, which does not exist here, so they carry their arguments and do nothing.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class FoldoutGroupAttribute : Attribute
    {
        public string groupName;
        public FoldoutGroupAttribute(string groupName) { this.groupName = groupName; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TabGroupAttribute : Attribute
    {
        public string tab;
        public TabGroupAttribute(string tab) { this.tab = tab; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public string condition;
        public bool animate;
        public ShowIfAttribute(string condition, bool animate = true) { this.condition = condition; this.animate = animate; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HideIfAttribute : Attribute
    {
        public string condition;
        public bool animate;
        public HideIfAttribute(string condition, bool animate = true) { this.condition = condition; this.animate = animate; }
    }

    /// <summary>
    /// Odin's ButtonAttribute also takes an optional name or size; this stub has only the empty
    /// constructor.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class ButtonAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class ShowInInspectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class PropertyTooltipAttribute : Attribute
    {
        public string tooltip;
        public PropertyTooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class PreviewFieldAttribute : Attribute { }
}
