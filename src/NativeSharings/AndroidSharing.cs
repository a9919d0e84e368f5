/*
 * Opens the Android share sheet for a PNG file plus text through Unity's Java bridge, and returns
 * whether every call ran without throwing. It gets the current Unity activity and builds an
 * ACTION_SEND intent that carries the file as a content URI from the support-library FileProvider.
 * It then wraps that intent in a chooser whose title is the subject.
 */
using System;
using System.IO;
using UnityEngine;

namespace NativeSharings
{
	public class AndroidSharing
    {
        public static bool Share(string _subject, string _text, string _image)
        {
            try
            {
                AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
                AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

                intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
                AndroidJavaObject jFile = new AndroidJavaObject("java.io.File", _image);
                // The authority string has to match a FileProvider declared in the app manifest
                // that covers this file's path, or getUriForFile throws and Share returns false.
                AndroidJavaObject jUri = new AndroidJavaClass("android.support.v4.content.FileProvider").CallStatic<AndroidJavaObject>("getUriForFile", activity, "com.pellavo.snakysnake.fileprovider", jFile);
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), jUri);
                intentObject.Call<AndroidJavaObject>("setType", "image/png");
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), _text);
                // The subject is used only as the chooser's title and is not added to the intent
                // as an extra.
                AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, _subject);
                activity.Call("startActivity", jChooser);

                return true;
            }
            catch (Exception e)
            {
                // Any exception thrown on the Java side is logged and swallowed, so the caller
                // only sees false.
                Debug.Log(e);
                return false;
            }
        }
    }
}
