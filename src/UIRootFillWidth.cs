/*
 * At Awake, sets UIRoot.manualHeight so designedWidth units span the screen width. For example,
 * 1920x1080 gives round(0.5625 × 1024) = 576.
 */
using UnityEngine;

[RequireComponent(typeof(UIRoot))]
[ExecuteInEditMode]
public class UIRootFillWidth : MonoBehaviour
{
  UIRoot mRoot;

  public int designedWidth = 1024;
  public int designedHeight = 768;

  void Awake()
  {
    mRoot = GetComponent<UIRoot>();

    FixHeight();
  }

  void Update()
  {

  }

  void FixHeight()
  {
    int newHeight = Mathf.RoundToInt((Screen.height / (float)Screen.width) * designedWidth);
    if (newHeight != mRoot.manualHeight)
    {
      mRoot.manualHeight = newHeight;
    }
  }
}
