// Stand-in for Sirenix.OdinInspector attributes: editor-only markers, no behaviour.
using System;

namespace Sirenix.OdinInspector
{
    public enum ButtonSizes
    {
        Small = 0
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class ReadOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class ShowInInspectorAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class ButtonAttribute : Attribute
    {
        public ButtonAttribute()
        {
        }

        public ButtonAttribute(ButtonSizes size)
        {
        }

        public ButtonAttribute(string name)
        {
        }
    }
}
