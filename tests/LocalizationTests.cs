using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LocalizationTests : GameTest
    {
        static void LocalizedScene()
        {
            Scenes.EventSystem();
            Scenes.Camera();
            GameObject canvas = Ui.Canvas("Canvas");
            Ui.Label("Title", canvas, "title").gameObject.AddComponent<TextLocalizationController>().key = "level_locked";
            LocalizeImagesScript banner = Ui.Picture("Banner", canvas, Ui.Sprite("EditorBanner")).gameObject.AddComponent<LocalizeImagesScript>();
            banner.translatedSprite_de = Ui.Sprite("GermanBanner");
            banner.translatedSprite_en = Ui.Sprite("EnglishBanner");
            LocalizeImagesScript badge = Ui.Picture("Badge", canvas, Ui.Sprite("EditorBadge")).gameObject.AddComponent<LocalizeImagesScript>();
            badge.translatedSprite_fr = Ui.Sprite("FrenchBadge");
        }

        [Fact]
        public void GermanDeviceGetsEnglishTextsWithoutAGermanFileAndTheGermanPicture()
        {
            Application.systemLanguage = SystemLanguage.German;
            Host.AddScene("Premenu", Scenes.Splash);
            Host.AddScene("Localized", LocalizedScene);
            OpenScene(1);
            Assert.Equal("de", LanguageController.Instance.GetLanguage());
            Assert.Equal("Level locked", Find<Text>("Title").text);
            Assert.Equal("GermanBanner", Find<Image>("Banner").sprite.name);
            Assert.Equal("EditorBadge", Find<Image>("Badge").sprite.name);
        }

        [Fact]
        public void DeviceLanguagesMapToLanguageCodes()
        {
            StartGame();
            SystemLanguage[] languages = { SystemLanguage.Chinese, SystemLanguage.ChineseSimplified, SystemLanguage.ChineseTraditional, SystemLanguage.English, SystemLanguage.Unknown, SystemLanguage.Greek };
            string[] codes = { "zh-CHS", "zh-CHS", "zh-CHT", "en", "en", "en" };
            for (int i = 0; i < languages.Length; i++)
            {
                Application.systemLanguage = languages[i];
                new GameObject("Language" + i).AddComponent<LanguageController>();
                Assert.Equal(codes[i], LanguageController.Instance.GetLanguage());
            }
        }
    }
}
