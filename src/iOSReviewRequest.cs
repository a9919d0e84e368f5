using UnityEngine;
using System.Runtime.InteropServices;

public class iOSReviewRequest : MonoBehaviour
{

#if (UNITY_IOS && !UNITY_EDITOR) ||D_CHECK_REVIEW
    [DllImport("__Internal")]
    private static extern void _RequestReview();
#endif
    public static void Request()
    {
#if (UNITY_IOS && !UNITY_EDITOR) || D_CHECK_REVIEW
        _RequestReview();
#endif
    }
}
