// Stand-in for Odin Inspector's attributes (Sirenix.OdinInspector): editor-only markers with no effect at run time.
using System;

namespace Sirenix.OdinInspector
{
    public enum TitleAlignments
    {
        Left
    }

    public enum InlineEditorModes
    {
        GUIOnly
    }

    public enum InlineEditorObjectFieldModes
    {
        Boxed
    }

    /// <summary>
    /// This is empty here, with no items and no Add; in Odin it is a list of text and value items
    /// that feeds a ValueDropdown.
    /// </summary>
    public class ValueDropdownList<T>
    {
    }

    /// <summary>
    /// The constructor arguments here are dropped and the attribute keeps nothing, so reflection
    /// finds no group name, condition or title; Odin's attributes expose these as public fields.
    /// </summary>
    public class FoldoutGroupAttribute : Attribute
    {
        public FoldoutGroupAttribute(string _groupName)
        {
        }
    }

    public class HorizontalGroupAttribute : Attribute
    {
        public HorizontalGroupAttribute(string _group)
        {
        }
    }

    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string _condition, object _optionalValue)
        {
        }
    }

    public class HideIfAttribute : Attribute
    {
        public HideIfAttribute(string _condition)
        {
        }
    }

    public class EnableIfAttribute : Attribute
    {
        public EnableIfAttribute(string _condition)
        {
        }
    }

    public class TitleAttribute : Attribute
    {
        public TitleAttribute(string _title, string _subtitle = null, TitleAlignments titleAlignment = TitleAlignments.Left, bool _horizontalLine = true, bool _bold = true)
        {
        }
    }

    public class LabelTextAttribute : Attribute
    {
        public LabelTextAttribute(string _text)
        {
        }
    }

    public class HideLabelAttribute : Attribute
    {
    }

    public class ShowInInspectorAttribute : Attribute
    {
    }

    public class ButtonAttribute : Attribute
    {
    }

    public class OnValueChangedAttribute : Attribute
    {
        public OnValueChangedAttribute(string _action)
        {
        }
    }

    public class ValueDropdownAttribute : Attribute
    {
        public ValueDropdownAttribute(string _valuesGetter)
        {
        }
    }

    public class InlineEditorAttribute : Attribute
    {
        public InlineEditorAttribute(InlineEditorModes _inlineEditorMode, InlineEditorObjectFieldModes _objectFieldMode)
        {
        }

        public bool Expanded { get; set; }
    }

    public class ListDrawerSettingsAttribute : Attribute
    {
        public bool Expanded { get; set; }
        public bool HideAddButton { get; set; }
        public bool HideRemoveButton { get; set; }
        public bool DraggableItems { get; set; }
        public string OnBeginListElementGUI { get; set; }
        public string OnEndListElementGUI { get; set; }
    }
}
