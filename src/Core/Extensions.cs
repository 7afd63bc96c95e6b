/*
 * Extension helpers for UI widgets. One sets a sprite at its native pixel size. Another fits a
 * widget into a target size while keeping the aspect ratio. The third swaps a texture for one
 * loaded from the Resources icons folder.
 */
using GameData.Player;
using UnityEngine;

namespace Core
{
    public static class Extensions
    {
        public static void setSprite(this UISprite image, UIAtlas atlas, string spriteName)
        {
            image.atlas = atlas;
            image.spriteName = spriteName;
            image.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            image.MakePixelPerfect();
        }

        public static void setWidgetRes(this UIWidget image, UIWidget template, int border = 0)
        {
            setWidgetRes(image, template.width, template.height, border);
        }

        public static void setWidgetRes(this UIWidget image, int width, int height, int border = 0)
        {
            image.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            image.MakePixelPerfect();

            // Fixes whichever side has less room to grow, and the aspect ratio sets the other
            // side. Example: a native size of 100x50 fitted into 200x200 leaves 100 spare in width
            // and 150 in height. Width is chosen, so it becomes 200 and the height follows to 100.
            if(width - image.width <= height - image.height)
            {
                image.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                image.width = width - border;
            }
            else
            {
                image.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                image.height = height - border;
            }
        }


        public static void changeTexture( this UITexture texture, string name )
        {
            // A missing icon only logs a warning, and the null result is still assigned, which
            // clears the current texture.
            Texture tex = Resources.Load("icons/" + name) as Texture;
            if ( tex == null )
            {
                Debug.LogWarning("Cannot load texture icons/" + name);
            }
            texture.mainTexture = tex;
        }
    }
}
