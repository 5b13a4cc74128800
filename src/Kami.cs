/*
 * Holds a kami's message. In Awake, on any system language other than Japanese, the message is
 * replaced with the English text, so GetMessage returns the text already chosen.
 */
using UnityEngine;


public class Kami : MonoBehaviour
{
    // こちらに日本語のテキストを入力してください
    [Multiline]
    public string message = string.Empty;
    // こちらに英語のテキストを入力してください
    [Multiline]
    public string message_en = string.Empty;


    void Awake()
    {
        if (Application.systemLanguage != SystemLanguage.Japanese)
        {
            message = message_en;
        }
    }

    public string GetMessage()
    {
        return message;
    }
}
