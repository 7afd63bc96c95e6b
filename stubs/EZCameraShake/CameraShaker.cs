// Stand-in for EZ Camera Shake: the shaker singleton; a shake gives back its values, the camera does not move.
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShakeInstance
    {
        public float Magnitude, Roughness, FadeInTime, FadeOutTime;
    }

    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;

        void Awake() { Instance = this; }
        void OnDestroy() { if (Instance == this) Instance = null; }

        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            return new CameraShakeInstance { Magnitude = magnitude, Roughness = roughness, FadeInTime = fadeInTime, FadeOutTime = fadeOutTime };
        }
    }
}
