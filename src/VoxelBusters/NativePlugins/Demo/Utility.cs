using UnityEngine;
using System.IO;

namespace VoxelBusters.NativePlugins.Demo
{
    public class Utility : MonoBehaviour
    {
        void Start()
        {	
#if !UNITY_IOS
            ScreenCapture.CaptureScreenshot("Screenshot.png");
#endif
        }

        public static string GetScreenshotPath()
        {
            return Path.Combine(Application.persistentDataPath, "Screenshot.png");
        }
    }
}
