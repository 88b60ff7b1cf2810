/*
 * Lets UI raycasts hit this Image only where its sprite texture has nonzero alpha under the
 * pointer, found by mapping the screen point into the rect and scaling it to texture pixels.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaRaycastFilter : MonoBehaviour, ICanvasRaycastFilter 
{
    private RectTransform rectTransform;
    private Image image;

    void Awake()
    {
        rectTransform = transform as RectTransform;
        image = GetComponent<Image>();
    }

    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPoint, eventCamera, out localPoint);

        // The rect centre gives (0.5, 0.5), which on a 512x512 texture samples pixel (256, 256).
        Vector2 normPoint = localPoint - rectTransform.rect.min;
        normPoint.x /= rectTransform.rect.width;
        normPoint.y /= rectTransform.rect.height;

        Texture2D tex = image.sprite.texture;

        Color color = tex.GetPixel((int)(normPoint.x * tex.width), (int)(normPoint.y * tex.height));

        return color.a > 0;
    }
}
