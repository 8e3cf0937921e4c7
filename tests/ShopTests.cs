/*
 * Tests the shop dialog and the player's feature grants. The shop opens from the map scene, lists
 * the four configured products by id, and one approved purchase grants features and marks every
 * row as bought. With no internet connection, a purchase grants nothing and opens an error dialog
 * instead. Feature tags given as name and count add to the count; the "Ever" count sets a lasting
 * value, and malformed tags are ignored.
 */
using lannebex.domain;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ShopTests : GameTest
    {
        /// <summary>
        /// A row shows either its purchased mark or its price, never both and never neither, so the
        /// assert fails if they match; the result tells whether the row is marked.
        /// </summary>
        static bool Marked(int row)
        {
            bool marked = Find("Shop/Panel/ShopItem" + row + "/PurchasedMark").activeSelf;
            Assert.NotEqual(marked, Find("Shop/Panel/ShopItem" + row + "/Price").activeSelf);
            return marked;
        }

        [Fact]
        public void ShopFromTheMapListsTheProductsAndAnApprovedPurchaseGrantsItsFeaturesAndMarksTheRows()
        {
            OpenScene(1);
            Host.Click("ShopButton");
            // Closed and opened again before its fade ends, the shop stays up.
            Host.Click("ButtonClose");
            Host.Wait(0.3f);
            Host.Click("ShopButton");
            Host.Wait(1f);
            Assert.True(Find("DialogCanvas/Shop").activeSelf);
            HdoProduct[] products = AppController.Instance.nortevikPurchasing.configuredIaps;
            Assert.Equal(4, products.Length);
            for (int i = 0; i < products.Length; i++)
            {
                Assert.Equal(products[i].ProductId, Find<Text>("Shop/Panel/ShopItem" + i + "/Name").text);
                Assert.False(Marked(i));
            }
            // Only four product rows are filled, so the fifth row stays hidden.
            Assert.False(Find("Shop/Panel/ShopItem4").activeSelf);
            Assert.Equal(HdoPurchasing.IapId_GoldMaster, products[0].ProductId);

            HdoPlayer player = AppController.Instance.nortevikPlayer;
            // With no purchase approved, clicking a row grants nothing and leaves the row marked
            // as unbought and clickable.
            Host.Click("ShopItem0");
            Assert.False(player.FeatureFastHint);
            Assert.False(Marked(0));
            Assert.True(Find<Button>("ShopItem0").interactable);

            StoreStandIn.ApproveNextPurchase();
            Host.Click("ShopItem0");
            Assert.True(player.FeatureFastHint);
            Assert.True(player.FeatureSkip);
            Assert.True(player.FeatureUnlockNoAds);
            // Buying the first product sets the preview hint count to int.MaxValue / 2, which
            // stands for a lasting grant, and marks all four rows, not only the one bought.
            Assert.Equal(int.MaxValue / 2, player.FeaturePreviewHint);
            for (int i = 0; i < products.Length; i++) Assert.True(Marked(i));
        }

        [Fact]
        public void NoPurchaseWithoutInternet()
        {
            OpenScene(1);
            Host.Click("ShopButton");
            Application.internetReachability = NetworkReachability.NotReachable;
            StoreStandIn.ApproveNextPurchase();
            Host.Click("ShopItem1");
            Assert.False(AppController.Instance.nortevikPlayer.FeatureFastHint);
            Transform dialog = Find("DialogCanvas").transform.Find("Dialog");
            Assert.True(dialog != null, "an error dialog is open");
            Assert.Equal("Error", dialog.Find("Panel/Title").GetComponent<Text>().text);
            Assert.Equal("No internet connection!", dialog.Find("Panel/Info").GetComponent<Text>().text);
        }

        [Fact]
        public void FeatureTagsGrantForeverACountAndIgnoreBadOnes()
        {
            StartGame();
            HdoPlayer player = AppController.Instance.nortevikPlayer;
            Assert.Equal(3, player.FeaturePreviewHint);
            // Spaces around the name and the count are trimmed, so 3 plus 5 gives 8.
            player.EnableFeature(" PreviewHint : 5 ");
            Assert.Equal(8, player.FeaturePreviewHint);
            player.EnableFeature("PreviewHint:x");
            player.EnableFeature("Teleport:Ever");
            player.EnableFeature("PreviewHint");
            player.EnableFeature("PreviewHint:5:5");
            // A count that is not a number, an unknown feature, a missing count or an extra part
            // each leave the player unchanged.
            Assert.Equal(8, player.FeaturePreviewHint);
            Assert.False(player.FeatureFastHint || player.FeatureSkip || player.FeatureUnlockNoAds);

            player.EnableFeature("PreviewHint:Ever");
            Assert.Equal(int.MaxValue / 2, player.FeaturePreviewHint);
            player.EnableFeature("PreviewHint:5");
            player.TakePreviewHint(1);
            // Once the count is the lasting value, adding 5 and taking 1 both leave it at
            // int.MaxValue / 2.
            Assert.Equal(int.MaxValue / 2, player.FeaturePreviewHint);
        }
    }
}
