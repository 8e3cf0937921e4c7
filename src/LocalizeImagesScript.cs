/*
 * Swaps a UI Image's sprite for a per-language version once, in Start, using the language code
 * from LanguageController. A missing translation keeps the sprite set in the scene.
 */
using UnityEngine.UI;
using UnityEngine;

public class LocalizeImagesScript : MonoBehaviour {

    public Sprite translatedSprite_en;
    public Sprite translatedSprite_de;
    public Sprite translatedSprite_es;
    public Sprite translatedSprite_fr;
    public Sprite translatedSprite_it;
    public Sprite translatedSprite_ja;
    public Sprite translatedSprite_ko;
    public Sprite translatedSprite_nl;
    public Sprite translatedSprite_ru;
    public Sprite translatedSprite_zh;

    Sprite defaultSprite;


    // Use this for initialization
    void Start () {
        // The sprite set in the scene is kept so that languages without a translated sprite show
        // it.
        defaultSprite = this.gameObject.GetComponent<Image>().sprite;

        // A code whose sprite slot is empty leaves the image unchanged; the language is read only
        // once, so a later language switch does not change the image.
        switch (LanguageController.Instance.GetLanguage())
        {
            case "ru": if (translatedSprite_ru != null) this.gameObject.GetComponent<Image>().sprite = translatedSprite_ru; break;
            case "en": if (translatedSprite_en != null) this.gameObject.GetComponent<Image>().sprite = translatedSprite_en; break;
            case "fr": if (translatedSprite_fr != null) this.gameObject.GetComponent<Image>().sprite = translatedSprite_fr; break;
            case "de": if (translatedSprite_de != null) this.gameObject.GetComponent<Image>().sprite = translatedSprite_de; break;
            case "it": if (translatedSprite_it != null) this.gameObject.GetComponent<Image>().sprite = translatedSprite_it; break;
            case "ja": if (translatedSprite_ja != null) this.gameObject.GetComponent<Image>().sprite = translatedSprite_ja; break;
            case "ko": if (translatedSprite_ko != null) this.gameObject.GetComponent<Image>().sprite = translatedSprite_ko; break;
            case "es": if (translatedSprite_es != null) this.gameObject.GetComponent<Image>().sprite = translatedSprite_es; break;
            case "nl": if (translatedSprite_nl != null) this.gameObject.GetComponent<Image>().sprite = translatedSprite_nl; break;
            // Both Chinese codes share the one translatedSprite_zh.
            case "zh-CHT": case "zh-CHS": if (translatedSprite_zh != null) this.gameObject.GetComponent<Image>().sprite = translatedSprite_zh; break;
            // Any code not listed restores the sprite captured above.
            default: this.gameObject.GetComponent<Image>().sprite = defaultSprite; break;
        }

    }

}
