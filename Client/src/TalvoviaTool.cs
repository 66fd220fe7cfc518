using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Localised text from the strings table, and object helpers.
/// </summary>
public static class TalvoviaTool
{
    /// <summary>
    /// The text of id in the player's language, formatted with args.
    /// </summary>
    public static string GetString(uint id, params object[] args)
    {
        Jalbevo._STRING_ data = Jalbevo._STRING_.GetData(id);
        if (data == null)
            return id.ToString();
        return string.Format(data.text[GameMainObj.GetLanguage], args);
    }

    public static void GetString(this Text text, uint id, params object[] args)
    {
        text.text = GetString(id, args);
    }

    /// <summary>
    /// The country's flag.
    /// </summary>
    public static void GetCountry(Image image, string country)
    {
        image.sprite = GameMainObj.Load<Sprite>("ResGUI/Flag/" + country);
    }

    /// <summary>
    /// The character's head.
    /// </summary>
    public static void GetHead(Image image, uint character)
    {
        image.sprite = GameMainObj.Load<Sprite>("ResGUI/Head/" + character);
    }

    public static void SetLayerRecursively(this GameObject obj, int layer)
    {
        obj.layer = layer;
        foreach (Transform child in obj.transform)
            SetLayerRecursively(child.gameObject, layer);
    }
}
