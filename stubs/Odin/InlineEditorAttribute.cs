// Stand-in for Sirenix.OdinInspector (inline editor): an inspector-only marker with no effect here.
using System;

namespace Sirenix.OdinInspector
{
    public enum InlineEditorModes
    {
        LargePreview
    }

    public class InlineEditorAttribute : Attribute
    {
        public InlineEditorModes Mode;

        public InlineEditorAttribute(InlineEditorModes mode)
        {
            Mode = mode;
        }
    }
}
