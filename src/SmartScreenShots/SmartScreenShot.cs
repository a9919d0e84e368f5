/*
 * Captures a centred crop of the screen at a chosen width-to-height ratio, saves it as JPG or PNG,
 * and hands the path and texture to optional callbacks. TakeScreenshot resets every setting on the
 * single scene instance and starts GrabPicture, which runs up to its end-of-frame wait. Setter
 * calls chained on the returned instance in the same frame therefore still change the capture. The
 * fields are shared by all calls, so a second TakeScreenshot before that frame ends resets the
 * settings of the first one too.
 */
using System;
using System.Collections;
using System.IO;
using SmartUnity;
using UnityEngine;

namespace SmartScreenShots
{
    public class SmartScreenShot : MonoBehaviour
    {
        private static SmartScreenShot instance = null;

        private string screenshotPath = "";
        private string screenshotName = "";

        private float factor = 1f;

        private bool transparent = false;
        
        private bool autoDestroyTexture = true;

        private Action<string> callbackGrabPath = null;
        private Action<Texture2D> callbackGrabTexture = null;
        private Action<string, Texture2D> callbackGrabPathTexture = null;

        public void Awake()
        {
            // A second instance is reported but still takes over the static slot, so the last one
            // to wake is the one used.
            if (instance != null)
            {
                Debug.LogError("Attention, there is 2 instances of SmartScreenShot on the scene, only one is available");
            }
            instance = this;
        }

        public IEnumerator GrabPicture()
        {
            // ReadPixels must run after the frame is rendered, and waiting here also gives the
            // chained setters time to run.
            yield return new WaitForEndOfFrame();
            
            int newSizeX = Screen.width;
            // factor is width over height. With a 1920x1080 screen and factor 1, newSizeY is 1920,
            // which is too tall, so the crop becomes 1080x1080 at x 420, y 0; with factor 2 it
            // stays 1920x960 at y 60.
            int newSizeY = Mathf.FloorToInt(Screen.width / factor);
            if (newSizeY > Screen.height)
            {
                newSizeX = Mathf.FloorToInt(Screen.height * factor); 
                newSizeY = Screen.height;
            }
            int positionX = Mathf.FloorToInt((Screen.width - newSizeX) / 2f);
            int positionY = Mathf.FloorToInt((Screen.height - newSizeY) / 2f); 


            Texture2D texture = new Texture2D(newSizeX, newSizeY, transparent ? TextureFormat.ARGB32 : TextureFormat.RGB24, false);
            texture.ReadPixels(new Rect(positionX, positionY, newSizeX, newSizeY), 0, 0);
            texture.Apply();

            byte[] bytes = transparent ? texture.EncodeToPNG() : texture.EncodeToJPG();

            // An empty path writes the bare file name, which resolves against the working
            // directory.
            string path = screenshotPath + (screenshotPath == "" ? "" : "/") + screenshotName + (transparent ? ".png" : ".jpg");
            
            File.WriteAllBytes(path, bytes);
            
            callbackGrabPath?.Invoke(path);
            callbackGrabTexture?.Invoke(texture);
            callbackGrabPathTexture?.Invoke(path, texture);
            
            if (autoDestroyTexture)
            {
                Destroy(texture);
            }
        }

        public static SmartScreenShot TakeScreenshot()
        {
            if (instance == null)
            {
                Debug.Log("No instance of SmartScreenShot");
                return null;
            }

            instance.screenshotPath = Application.persistentDataPath;
            // The timestamp only goes to the second, so two shots in the same second share a name
            // and the later write replaces the file.
            instance.screenshotName = "Screenshot_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss");

            instance.factor = 1f;
            
            instance.transparent = false;
            
            instance.callbackGrabPath = null;
            instance.callbackGrabTexture = null;
            instance.callbackGrabPathTexture = null;

            instance.autoDestroyTexture = true;

            instance.StartCoroutine(instance.GrabPicture());
        
            return instance;
        }

        public SmartScreenShot SetFactor(float _factor)
        {
            this.factor = _factor;
            return this;
        }

        public SmartScreenShot SetPath(string _path)
        {
            this.screenshotPath = _path;
            return this;
        }
        
        public SmartScreenShot SetName(string _name)
        {
            this.screenshotName = _name;
            return this;
        }
        
        public SmartScreenShot SetTransparent(bool _transparent)
        {
            this.transparent = _transparent;
            return this;
        }

        public SmartScreenShot SetCallbackPath(Action<string> _callback)
        {
            this.callbackGrabPath = _callback;
            return this;
        }
        
        public SmartScreenShot SetCallbackTexture(Action<Texture2D> _callback)
        {
            // Any texture callback, even null, hands the texture to the caller, who must then
            // destroy it.
            this.autoDestroyTexture = false;
            this.callbackGrabTexture = _callback;
            return this;
        }
        
        public SmartScreenShot SetCallbackPathTexture(Action<string, Texture2D> _callback)
        {
            this.autoDestroyTexture = false;
            this.callbackGrabPathTexture = _callback;
            return this;
        }
    }
}
