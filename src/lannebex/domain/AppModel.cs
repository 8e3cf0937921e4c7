/*
 * Keeps the player's purchase-unlocked features in PlayerPrefs: three on/off features stored as 0
 * or 1, plus a preview hint count. AppModel holds one HdoPlayer, created on construction. A bought
 * product id is turned into a tag string of comma-separated 'FeatureId:value' pairs, taken from
 * TAGsManager or from built-in defaults, and EnableFeature applies each pair. Every property reads
 * PlayerPrefs on each access, and the setters write and save only when the value changes, so
 * re-applying an on/off unlock causes no further write.
 */
using System;

namespace lannebex.domain
{
    public class AppModel
    {
        public HdoPlayer CurrentPlayer;

        public AppModel()
        {
            CurrentPlayer = new HdoPlayer();
        }
    }
}

public class HdoPlayer
{
    /// <summary>
    /// Kept per instance and never saved. Once it is set, a missing key still makes the getter
    /// return 3 but no longer writes it.
    /// </summary>
    private bool initialPreviewHintsGranted = false;// preventing a granting of this amount of hints twise

    /// <summary>
    /// Used both as PlayerPrefs keys and as the feature ids inside tag strings.
    /// </summary>
    public static string FeatureId_UnlockNoAds = "UnlockNoAds";
    public static string FeatureId_FastHint = "FastHint";
    public static string FeatureId_Skip = "Skip";
    public static string FeatureId_PreviewHint = "PreviewHint";


    public bool FeatureUnlockNoAds
    {
        get
        {
            // A missing key reads as 0, so the feature starts disabled.
            int prefValue = UnityEngine.PlayerPrefs.GetInt(FeatureId_UnlockNoAds,0);
            return 0 != prefValue; //zero is false, other values are true
        }
        set
        {
            // Compared with the stored value so that an unchanged assignment skips the write and
            // save.
            bool oldValue = FeatureUnlockNoAds;
            if (oldValue != value)
            {
                NortevikUtils.NortevikDebugOut("HDO : PlayerPrefs set NoAds to " + value);
                int newValue = value ? 1 : 0;
                UnityEngine.PlayerPrefs.SetInt(FeatureId_UnlockNoAds, newValue);
                UnityEngine.PlayerPrefs.Save();
            }

        }
    }

    public bool FeatureFastHint
    {

        get
        {
            int prefValue = UnityEngine.PlayerPrefs.GetInt(FeatureId_FastHint, 0);
            return 0 != prefValue; //zero is false, other values are true
        }
        set
        {
            bool oldValue = FeatureFastHint;
            if (oldValue != value)
            {
                NortevikUtils.NortevikDebugOut("HDO : PlayerPrefs set FastHint to " + value);
                int newValue = value ? 1 : 0;
                UnityEngine.PlayerPrefs.SetInt(FeatureId_FastHint, newValue);
                UnityEngine.PlayerPrefs.Save();
            }

        }
    }

    public bool FeatureSkip
    {
        get
        {
            int prefValue = UnityEngine.PlayerPrefs.GetInt(FeatureId_Skip, 0);
            return 0 != prefValue; //zero is false, other values are true
        }
        set
        {

            bool oldValue = FeatureSkip;
            if (oldValue != value)
            {
                NortevikUtils.NortevikDebugOut("HDO : PlayerPrefs set Skip to " + value);
                int newValue = value ? 1 : 0;
                UnityEngine.PlayerPrefs.SetInt(FeatureId_Skip, newValue);
                UnityEngine.PlayerPrefs.Save();
            }

        }
    }

    public int FeaturePreviewHint
    {
        get
        {

            // The first read on a fresh install stores 3 hints and returns 3; for example,
            // AddPreviewHint(10) then reads 3 and saves 13.
            if (false == UnityEngine.PlayerPrefs.HasKey(FeatureId_PreviewHint))
            {
                NortevikUtils.NortevikDebugOut("HDO : PlayerPrefs : PreviewHint set to initial value (3) ");
                // granting of this amount of hints mustn't be repeated
                // in a case if it became zero
                if (false == this.initialPreviewHintsGranted)
                {
                    UnityEngine.PlayerPrefs.SetInt(FeatureId_PreviewHint, 3);
                    UnityEngine.PlayerPrefs.Save();
                    this.initialPreviewHintsGranted = true;
                }

                return 3;
            }

            int prefValue = UnityEngine.PlayerPrefs.GetInt(FeatureId_PreviewHint,0);
            return prefValue;
        }
        set
        {
            // Reading the getter here can itself perform the initial grant of 3; a stored negative
            // count is treated as 0.
            int oldValue = System.Math.Max(FeaturePreviewHint, 0);
            // Clamps to 0..1073741823 (Int32.MaxValue / 2), the value EnableFeature uses for
            // unlimited hints.
            value = System.Math.Max(0, System.Math.Min(value, Int32.MaxValue / 2));
            // When both the old and the new count are above 536870911 (Int32.MaxValue / 4), the
            // count snaps back to 1073741823. Unlimited therefore stays unlimited:
            // TakePreviewHint(1) gives 1073741822, which is reset to 1073741823.
            if (oldValue > (Int32.MaxValue / 4) && value > (Int32.MaxValue / 4)) {
                value = Int32.MaxValue / 2;
            }
            if (oldValue != value)
            {
                NortevikUtils.NortevikDebugOut("HDO : PlayerPrefs set PreviewHint to " + value);
                UnityEngine.PlayerPrefs.SetInt(FeatureId_PreviewHint, value);
                UnityEngine.PlayerPrefs.Save();
            }

        }
    }

    /// <summary>
    /// Taking more hints than are left stores 0, never a negative count.
    /// </summary>
    public void TakePreviewHint(int count)
    {
        FeaturePreviewHint -= count;
    }

    public void AddPreviewHint(int count)
    {
        FeaturePreviewHint += count;
    }

    /// <summary>
    /// Applies one 'FeatureId:value' pair; anything that does not split into exactly two parts on
    /// ':' is logged and ignored. The value is not read for the on/off features, so 'Skip:false'
    /// still enables Skip.
    /// </summary>
    public void EnableFeature(string featureString)
    { // featureString:  FreeTransfer:true
        string[] featureArray = featureString.Trim().Split(':');
        if (2 == featureArray.Length)
        {
            string featureId = featureArray[0].Trim();
            string featureValue = featureArray[1].Trim();
            NortevikUtils.NortevikDebugOut("HdoFeatures : EnableFeature " + featureId + " with value " + featureValue);
            if (featureId.Equals(FeatureId_UnlockNoAds))
            {
                NortevikUtils.NortevikDebugOut("Set UnlockNoAds to true");
                FeatureUnlockNoAds = true;
                // No Ads also raises MaxPlayedLevel to the number of scenes in the build settings.
                lannebex.domain.AppController.Instance.MaxPlayedLevel = UnityEngine.SceneManagement.SceneManager.sceneCountInBuildSettings;
            }
            else if (featureId.Equals(FeatureId_FastHint))
            {
                NortevikUtils.NortevikDebugOut("Set FastHint to true");
                FeatureFastHint = true;
            }
            else if (featureId.Equals(FeatureId_Skip))
            {
                NortevikUtils.NortevikDebugOut("Set Skip to true");
                FeatureSkip = true;
            }
            else if (featureId.Equals(FeatureId_PreviewHint))
            {
                // 'Ever' sets the unlimited count; any other value must parse as an integer and is
                // added. For example, 'PreviewHint:10' adds ten hints, while 'PreviewHint:x' is
                // only logged.
                if (featureValue.Equals("Ever"))
                {
                    FeaturePreviewHint = Int32.MaxValue / 2;                    
                }
                else
                {
                    int PreviewHintToAdd = 10;
                    if (System.Int32.TryParse(featureValue, out PreviewHintToAdd))
                    {
                        AddPreviewHint(PreviewHintToAdd);
                    } else
                    {
                        NortevikUtils.NortevikDebugError("ERROR : HdoFeatures :  unable to parce value \"" + featureValue+"\"" );
                    }
                }
            }
            else
            {
                NortevikUtils.NortevikDebugError("Unknown feature id:" + featureId);
            }
                
        }
        else
        {
            NortevikUtils.NortevikDebugError("\"ERROR : HdoFeatures :  featureArray.Length != 2 : "+featureString);
        }
    }



    /// <summary>
    /// Fallback tag strings, used when TAGsManager has none. Pairs are separated by ', ', and
    /// EnableFeature trims the spaces. An unknown id returns an empty string, which then fails
    /// EnableFeature's two-part check and is logged.
    /// </summary>
    private string defaultTagsForProductId(string productId)
    {
        if (productId.Equals(HdoPurchasing.IapId_FastHint))
        {
            return (FeatureId_FastHint+":Ever" );
        }
        else if (productId.Equals(HdoPurchasing.IapId_Skip))
        {
            return (FeatureId_Skip+":Ever");
        }
        else if (productId.Equals(HdoPurchasing.IapId_PreviewHint))
        {
            return (FeatureId_PreviewHint+":Ever" );
        }
        else if (productId.Equals(HdoPurchasing.IapId_PreviewHintPack))
        {
            return (FeatureId_PreviewHint+":10" );
        }
        else if (productId.Equals(HdoPurchasing.IapId_GoldMaster))
        {
            return (FeatureId_FastHint + ":Ever, " + FeatureId_Skip + ":Ever, " + FeatureId_UnlockNoAds + ":Ever, " + FeatureId_PreviewHint + ":Ever");
        }
        else if (productId.Equals(HdoPurchasing.IapId_LikeABoss))
        {
            return (FeatureId_FastHint + ":Ever, " + FeatureId_Skip + ":Ever, " + FeatureId_UnlockNoAds + ":Ever, " + FeatureId_PreviewHint + ":50");
        }
        else if (productId.Equals(HdoPurchasing.IapId_UnlockNoAds))
        {
            return (FeatureId_UnlockNoAds + ":Ever");
        }
        else
        {
            NortevikUtils.NortevikDebugError("ERROR: unknown productId: " + productId);
            return string.Empty;
        }
    }


    /// <summary>
    /// A non-empty TAGsManager value for the product replaces the defaults entirely. Without one,
    /// IAP_GoldMaster's four default pairs enable FastHint, Skip and No Ads and set unlimited
    /// preview hints.
    /// </summary>
    public void EnableFeaturesForIapItem(string productId)
    {
        string tags = lannebex.domain.AppController.Instance.TAGsManager.getTAGsValue(productId);

        if ( null==tags || 0 == tags.Length)
        {
            NortevikUtils.NortevikDebugWarning("HDO : HdoPlayer : no tags for the itemId " + productId);
            tags = defaultTagsForProductId(productId);
        }

        NortevikUtils.NortevikDebugWarning("HDO : HdoPlayer : EnableFeatures : itemId="+productId + " tags="+tags);
        // Splitting on ',' yields one tag per pair, and each tag is handed to EnableFeature in
        // order.
        System.Collections.Generic.List<string> tagsArray = new System.Collections.Generic.List<string>(tags.Trim().Split(',')); // "FastHint:true, Skip:true"
        foreach (var tag in tagsArray)
        {
            EnableFeature(tag);
        }
    }

    
}
