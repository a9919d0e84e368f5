// Stand-in for the iOS haptics plugin (global IOSNative, HapticFeedbackTypes): no device to vibrate, each
// feedback is recorded in IOSNative.Calls.
using System.Collections.Generic;

public enum HapticFeedbackTypes
{
    LIGHT,
    MEDIUM,
    HEAVY
}

public static class IOSNative
{
    public static readonly List<HapticFeedbackTypes> Calls = new List<HapticFeedbackTypes>();

    public static void StartHapticFeedback(HapticFeedbackTypes _type)
    {
        Calls.Add(_type);
    }
}
