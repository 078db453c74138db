/*
 * Gathers game-wide constants and static helpers. Builders turn table rows into localized strings
 * using text keys formed from enum values, and sprite loaders find reward and resource icons. One
 * routine sets a UI Text's content together with a language-specific font, line spacing, alignment
 * and shadow. Small platform and network-popup helpers complete the set. Text comes from
 * TableManager, reached directly or through GET, and the font choice follows the language stored
 * in DataManager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace YATAI
{
    public class Common
    {
        public static bool IS_DEBUG_BUILD;
        public const float SCREEN_WIDTH = 640.0f;
        public const float SCREEN_HEIGHT = 1136.0f;
        public static bool GachaDebug;

        public static string APP_VERSION = "1.6.1";
        public static string COOK_IOS_APP_ID = "YOUR_COOK_IOS_APP_ID";
        public static string COOK_ANDROID_APP_ID = "YOUR_COOK_ANDROID_APP_ID";
        public static string EVSAVO_IOS_APP_ID = "YOUR_PUBLISHER_IOS_APP_ID";
        public static string EVSAVO_NAME = "samplepublisher";
        public static int allStageCount = 100;
        public static int FPSRate = 30;
        public static string IOS_APP_ID = "YOUR_IOS_APP_ID";
        public static string ANDROID_APP_ID = "YOUR_ANDROID_APP_ID";

        public static string MakeClearTargetString(ClearCondition condition, int star = 1)
        {
            // The key pads the condition type to two digits, so type 3 gives ClearType03. star
            // selects value[star - 1], so it must be at least 1 and within the value array.
            string key = string.Format("ClearType{0:00}", (int)condition.type);
            return string.Format(TableManager.GetInstance().GetText(key), condition.value[star - 1]);
        }

        public static string MakeSimpleClearTargetString(ClearCondition condition, int star = 1)
        {
            // Same scheme with the ClearTypeSimple prefix and the same star indexing.
            string key = string.Format("ClearTypeSimple{0:00}", (int)condition.type);
            return string.Format(TableManager.GetInstance().GetText(key), condition.value[star - 1]);
        }

        public static string MakeMissionDescString(MissionTableData tableData)
        {
            // The key uses the mission type padded to two digits. The switch then decides which
            // arguments fill the template.
            string key = string.Format("MissionType{0:00}", (int)tableData.GetMissionType());
            string result = null;
            switch (tableData.GetMissionType())
            {
                case enMissionType.SCORE:
                    result = string.Format(GET.TABLE().GetText(key), tableData.GetValue());
                    break;
                case enMissionType.DISH_RANK:
                    // The second argument is a rank name looked up from a three-digit key; mission
                    // value 2 gives DishRank002.
                    result = string.Format(GET.TABLE().GetText(key), tableData.GetValue(), GET.TABLE().GetText(string.Format("DishRank{0:000}", tableData.GetMissionValue())));
                    break;
                case enMissionType.GUEST_CLEAR:
                    result = string.Format(GET.TABLE().GetText(key), tableData.GetValue());
                    break;
                case enMissionType.TIP:
                    result = string.Format(GET.TABLE().GetText(key), tableData.GetValue());
                    break;
                case enMissionType.MAKE_DISH:
                    // The mission value is a menu index. That menu's name field is itself a text
                    // key and is localized before formatting.
                    result = string.Format(GET.TABLE().GetText(key), tableData.GetValue(), GET.TABLE().GetText(GET.TABLE().GetMenuTableData(tableData.GetMissionValue()).GetName()));
                    break;
                case enMissionType.MAKE_DRINK:
                    result = string.Format(GET.TABLE().GetText(key), tableData.GetValue(), GET.TABLE().GetText(GET.TABLE().GetMenuTableData(tableData.GetMissionValue()).GetName()));
                    break;
            }
            // Mission types without a case return null.
            return result;
        }

        public static Sprite LoadRewardIcon(Reward reward)
        {
            string path = string.Empty;
            // Resource rewards use index as an enResourceType value, and play-item rewards use it
            // as the item number.
            if (reward.type == enRewardType.RESOURCE)
            {
                return LoadResourceIcon((enResourceType)reward.index);
            }
            if (reward.type == enRewardType.PLAYITEM)
            {
                return LoadPlayItemIcon(reward.index);
            }
            return Resources.Load<Sprite>(path);
        }

        public static Sprite LoadResourceIcon(enResourceType type)
        {
            string path = string.Empty;
            switch (type)
            {
                case enResourceType.RUBY:
                    path = "Sprite/Common/ResourceIcon/RubyIcon";
                    break;
                case enResourceType.COIN:
                    path = "Sprite/Common/ResourceIcon/CoinIcon";
                    break;
                case enResourceType.EGGCOIN:
                    path = "Sprite/Common/ResourceIcon/EggCoinIcon";
                    break;
            }
            return Resources.Load<Sprite>(path);
        }

        public static Sprite LoadPlayItemIcon(int itemIndex)
        {
            // Item numbers are padded to two digits, so item 7 loads ItemIcon07.
            return Resources.Load<Sprite>(string.Format("Sprite/CoreGame/Item/ItemIcon{0:00}", itemIndex));
        }

        public static string MakeMenuNameString(int menuIndex)
        {
            string name = GET.TABLE().GetMenuTableData(menuIndex).GetName();
            return GET.TABLE().GetText(name);
        }

        public static string MakePlayOptionDescText(PlayOptionTableData tableData)
        {
            enPlayOptionType optionType = tableData.GetOptionType();
            string key = string.Format("PlayOptionType{0:00}", (int)optionType);
            string value;
            // Menu and drink options hold a menu index and show that menu's localized name. Every
            // other option shows its number.
            if (optionType == enPlayOptionType.ADD_MENU || optionType == enPlayOptionType.ADD_DRINK)
            {
                value = MakeMenuNameString(tableData.GetOptionValue());
            }
            else
            {
                value = string.Format("{0}", tableData.GetOptionValue());
            }
            return string.Format(GET.TABLE().GetText(key), value);
        }

        public static void SetLanguageText(Text textCompo, string text, bool useKeyword = true, bool needBigLineSpace = false)
        {
            // With useKeyword true, the string is a text key and gets localized. With false, it is
            // displayed as given.
            if (useKeyword)
            {
                textCompo.text = GET.TABLE().GetText(text);
            }
            else
            {
                textCompo.text = text;
            }

            // Font and spacing are reapplied on every call from the current language.
            // needBigLineSpace changes spacing only for Japanese and Korean.
            switch (GET.DATA().GetCurLanguageType())
            {
                case enLanguageType.JA:
                    textCompo.font = Resources.Load("Font/FOT-KurokaneStd-EB") as Font;
                    textCompo.lineSpacing = needBigLineSpace ? 0.8f : 0.65f;
                    break;
                case enLanguageType.KO:
                    textCompo.font = Resources.Load("Font/NanumGothicExtraBold") as Font;
                    textCompo.lineSpacing = needBigLineSpace ? 1.4f : 1.2f;
                    break;
                case enLanguageType.EN:
                    textCompo.font = Resources.Load("Font/NanumGothicExtraBold") as Font;
                    textCompo.lineSpacing = 1.0f;
                    break;
                case enLanguageType.ZH_CHS:
                case enLanguageType.ZH_CHT:
                    textCompo.font = Resources.Load("Font/DroidSansFallback") as Font;
                    textCompo.lineSpacing = 1.0f;
                    SetLanguageBold(textCompo);
                    break;
                case enLanguageType.PT:
                    textCompo.font = Resources.Load("Font/DroidSansFallback") as Font;
                    textCompo.lineSpacing = 1.0f;
                    SetLanguageBold(textCompo);
                    break;
                case enLanguageType.AR_XA:
                    textCompo.font = Resources.Load("Font/DroidSansFallback") as Font;
                    textCompo.lineSpacing = 1.0f;
                    // Left alignments become the matching right ones for right-to-left text.
                    // Centred and right alignments are kept.
                    if (textCompo.alignment == TextAnchor.LowerLeft)
                    {
                        textCompo.alignment = TextAnchor.LowerRight;
                    }
                    else if (textCompo.alignment == TextAnchor.MiddleLeft)
                    {
                        textCompo.alignment = TextAnchor.MiddleRight;
                    }
                    else if (textCompo.alignment == TextAnchor.UpperLeft)
                    {
                        textCompo.alignment = TextAnchor.UpperRight;
                    }
                    // Reshaping runs after assignment, so it works on text that has already been
                    // localized.
                    textCompo.text = EasyAlphabetArabic.EasyArabicCore.CorrectString(textCompo.text, 0);
                    SetLanguageBold(textCompo);
                    break;
                default:
                    textCompo.font = Resources.Load("Font/NanumGothicExtraBold") as Font;
                    textCompo.lineSpacing = 1.0f;
                    break;
            }
        }

        public static void SetLanguageBold(Text textCompo)
        {
            Shadow shadow = textCompo.gameObject.GetComponent<Shadow>();
            // A shadow offset one unit right and down, in the text's own colour, thickens the
            // strokes as a bold effect. An existing Shadow is left as it is, so repeated calls add
            // nothing.
            if (shadow == null)
            {
                shadow = textCompo.gameObject.AddComponent<Shadow>();
                shadow.effectColor = textCompo.color;
                shadow.effectDistance = new Vector2(1.0f, -1.0f);
            }
        }

        public static enOSType GetOSType()
        {
            return enOSType.AOS;
        }

        public static bool IsUnityEditor()
        {
            return false;
        }

        public static bool IsPPLogined()
        {
            return PPLoginMemberInfo.GetPPIsLogin();
        }

        public static void ShowNetworkErrorPopup()
        {
            string message = GET.TABLE().GetText("CheckNetwork");
            string[] buttonText = new string[] { GET.TABLE().GetText("CommonConfirm") };
            System.Action[] callbacks = null;
            // One localized confirm button with no callbacks. It uses order 40, higher than the
            // default order 10 that CommonPopup.Create uses.
            ErrorPopup.Create(message, null, buttonText, callbacks, "PopupUI", 40);
        }

        public static string ConvertArabicNumberToLatin(string input, bool isPersian = false)
        {
            char[] digits;
            // The two digit sets are distinct characters, so one call converts only the chosen
            // set.
            if (isPersian)
            {
                digits = new char[] { '۰', '۱', '۲', '۳', '۴', '۵', '۶', '۷', '۸', '۹' };
            }
            else
            {
                digits = new char[] { '٠', '١', '٢', '٣', '٤', '٥', '٦', '٧', '٨', '٩' };
            }

            for (int i = 0; i < digits.Length; i++)
            {
                Debug.Log(i);
                // Each digit's position equals its value, so digits[i] becomes '0' + i. The
                // Arabic-Indic three at index 3 becomes '3', and other characters are left
                // unchanged.
                input = input.Replace(digits[i], (char)('0' + i));
            }
            return input;
        }
    }
}
