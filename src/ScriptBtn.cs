/*
 * Helpers for a Button: dim or undim its image through alpha, swap its sprite from an array by
 * state index, and set the text of its "Text" child.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScriptBtn : MonoBehaviour
{
    [SerializeField]
    private Sprite[] sprites;

    private Image imageCache;
    /// <summary>
    /// Finds the Button image on first use and caches it.
    /// </summary>
    private Image image
    {
        get
        {
            if (imageCache == null)
            {

                imageCache = GetComponent<Button>().image;
            }



            return imageCache;

        }

    }
    /// <summary>
    /// Pressed sets alpha to 1; released sets it to 0.2. Other color channels are kept.
    /// </summary>
    public void Press(bool isPress)
    {
        if (isPress)
        {
            Color color = image.color;
            color.a = 1;
            image.color = color;
        }
        else
        {
            Color color = image.color;
            color.a = 0.2f;
            image.color = color;
        }
    }

    /// <summary>
    /// An id outside the sprites array throws IndexOutOfRangeException.
    /// </summary>
    public Sprite GetSprite(int id)
    {
        return sprites[id];
    }

    /// <summary>
    /// isCache picks the cached image or a fresh GetComponent lookup. A stateId past the array end
    /// logs an error and leaves the sprite unchanged.
    /// </summary>
    public void ChangeIcon(int stateId, bool isCache = false)
    {
        Image tempImage = null;

        if (isCache)
        {
            tempImage = image;
        }
        else
        {
            tempImage = GetComponent<Button>().image;
        }
        


        if (sprites.Length > stateId)
        {
            tempImage.sprite = sprites[stateId];
        }
        else
        {
            Debug.LogError("Ошибка смены спрайта (Недостаточно длины массива)");
        }
    }

    /// <summary>
    /// Only a direct child named "Text" is searched.
    /// </summary>
    public void ChangeText(string text)
    {
        if (transform.Find("Text"))
        {
            transform.Find("Text").GetComponent<Text>().text = text;
        }
        else
        {
            Debug.LogError("Ошибка, текст кнопки отсутсвует");
        }
    }
}
