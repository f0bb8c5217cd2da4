/*
 * Draws a string with a bitmap font into the Image on the same object. Each character is matched
 * to a Mapping whose rect marks its glyph in source, and the glyphs are copied side by side into a
 * new texture wrapped in a sprite. Setting Text swaps the Image's sprite for the new one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
namespace Valmevia
{


	[RequireComponent(typeof(Image))]
	public class FontSprite:MonoBehaviour
	{
		[System.Serializable]
		public struct Mapping{
			public char code;
			public Rect rect;
		}
		public Texture2D source;
		public Mapping[] mappings;

		protected Vector2 size;
		protected Image image;
		protected void Awake(){
			image = GetComponent<Image>();
		}

        private Sprite GetSprite(string text)
        {
            char[] texts = text.ToCharArray();

            // An empty string yields a null sprite, which clears the Image.
            if (texts.Length == 0)
                return null;

            List<Rect> rects = new List<Rect>();
            // Characters without a mapping are skipped, and for duplicate codes the first mapping
            // wins.
            for (int i = 0; i < texts.Length; i++)
            {
                for (int j = 0; j < mappings.Length; j++)
                {
                    Mapping m = mappings[j];
                    if (m.code == texts[i])
                    {
                        rects.Add(m.rect);
                        break;
                    }
                }
            }
            // Every glyph is copied as a block of size, taking only the position from its rect:
            // with size 16 by 20, "12" yields a 32 by 20 texture and the second glyph starts at x
            // 16.
            int width = (int)size.x;
            int height = (int)size.y;
            int totalWdith = width * rects.Count;

            Texture2D result = new Texture2D(totalWdith, height);
            for (int i = 0; i < rects.Count; i++)
            {
                int start = i * width;
                Rect rect = rects[i];
                // GetPixels needs source to be a readable texture.
                Color[] colors = source.GetPixels((int)rect.x, (int)rect.y, width, height);

                result.SetPixels(start, 0, width, height, colors);
            }
            result.Apply();


            // The pivot is at the centre. A new texture and sprite are made on every assignment;
            // Text destroys the previous ones.
            Sprite temp = Sprite.Create(result, new Rect(0, 0,result.width,result.height),Vector2.one*0.5f);
            temp.name = "temp";
            return temp;
		}



		public string Text{
			set{
				// Only sprites named "temp" are destroyed, so a sprite put on the Image from
				// elsewhere is left alone.
				if (image.sprite != null && image.sprite.name == "temp")
				{
					Destroy(image.sprite.texture);
					Destroy(image.sprite);
				}
				image.sprite = GetSprite(value);
			}
		}
	}
}
