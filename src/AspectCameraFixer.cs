/*
 * Once, on Awake, sets the attached camera's field of view by screen aspect, blending between
 * targetFov and the camera's own starting value.
 */
using UnityEngine;

public class AspectCameraFixer : MonoBehaviour
{
  public int referenceWidth = 16;
  public int referenceHeight = 9;
  public int targetWidth = 4;
  public int targetHeight = 3;
  public int targetFov = 45;
  private float refAspect;

  float GetAspect(int w, int h)
  {
    return ((float)w) / ((float)h);
  }

  void Awake()
  {

    Camera cam = GetComponent<Camera>();

    float refAspect = GetAspect(referenceWidth, referenceHeight);
    float refFov = cam.fieldOfView;
    float curAspect = cam.aspect;
    float targetAspect = GetAspect(targetWidth, targetHeight);

    // InverseLerp clamps to 0..1: a 4:3 screen gives 0 and fov 45, while 16:9 gives 1 and keeps
    // the starting value.
    float lerp = Mathf.InverseLerp(targetAspect, refAspect, curAspect);
    cam.fieldOfView = Mathf.Lerp(targetFov, refFov, lerp);
  }
}
