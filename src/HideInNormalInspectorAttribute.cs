using UnityEngine;

/// <summary>
/// Hides a serialized field in the normal Inspector; it still shows in Debug mode.
/// </summary>
public class HideInNormalInspectorAttribute : PropertyAttribute
{
}
