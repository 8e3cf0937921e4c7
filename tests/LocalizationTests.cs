/*
 * Checks language detection. A German device gets the code "de" and the German logo, but its texts
 * fall back to English because no German text file exists. A French device gets the plain logo. A
 * table of system languages is checked against their language codes.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LocalizationTests : GameTest
    {
        [Fact]
        public void GermanDeviceGetsEnglishTextsWithoutAGermanFileAndTheGermanPictureWhereOneIsGiven()
        {
            Application.systemLanguage = SystemLanguage.German;
            OpenScene(1);
            Assert.Equal("de", LanguageController.Instance.GetLanguage());
            Assert.Equal("Logo-de", Find<Image>("Logo").sprite.name);
            Host.Click("OptionsButton");
            Host.Step();
            // "OK" is the English text, which shows that German text falls back to English.
            Assert.Equal("OK", Find<Text>("BackButton/Text").text);

            Assert.Empty(Host.Errors);
            // The second language needs a fresh launch, so errors are checked and the host is
            // reset first.
            Host.Reset();
            Host.Echo = false;
            Application.systemLanguage = SystemLanguage.French;
            OpenScene(1);
            Assert.Equal("Logo", Find<Image>("Logo").sprite.name);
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
                // Each new LanguageController becomes Instance and reads the language set just
                // before. Chinese and ChineseSimplified both give zh-CHS, and Unknown and Greek
                // fall back to en.
                new GameObject("Language" + i).AddComponent<LanguageController>();
                Assert.Equal(codes[i], LanguageController.Instance.GetLanguage());
            }
        }
    }
}
