/*
 * Shows one row of the shop. SetupShopItem fills in the price, name and description, loads the
 * icon sprite from Resources under Images/IAPIcons by image name, and applies the purchase state.
 * SetIsPurchased shows the purchased mark in place of the price. ShopPanelManager reads
 * IsPurchased to ignore clicks on owned items and matches rows by ItemID.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemScript : MonoBehaviour
{
    public GameObject Background;
    public GameObject IconImage;
    public GameObject Name;
    public GameObject Description;
    public GameObject Price;
	public GameObject PurchasedMark;
    public Sprite SpriteNormal;
    public Sprite SpriteHighlited;

    public bool IsPurchased;
    public bool IsHighlited;

    public string ItemID = string.Empty;

    public void SetupShopItem(bool isPurchased, string itemID, string nameStr, string descriptionStr, string priceStr, string imageName)
    {
        ItemID = itemID;
        Price.GetComponent<Text>().text = priceStr;
        Name.GetComponent<Text>().text = nameStr;
        Description.GetComponent<Text>().text = descriptionStr;
        
        string imagePath = "Images/IAPIcons/" + imageName;
		// If no sprite exists at that path, the cast yields null and the icon is left without a
		// sprite.
		Sprite spr = Resources.Load(imagePath, typeof(Sprite)) as Sprite;
        IconImage.GetComponent<Image>().sprite = spr;
		if (isPurchased)
		{
			Debug.LogWarning("TIMETRAP : IAP has been added as checked: " + itemID);
		}

        SetIsPurchased(isPurchased);
    }

    /**
     * Извещене о том строка куплена или нет.
     */
	public void SetIsPurchased(bool isPurchased)
	{
		if (isPurchased)
		{
			Debug.LogWarning("TIMETRP : IAP is marking as checked: " + ItemID);
		}

		// The mark and the price are set to opposite states, so exactly one of them is visible.
		IsPurchased = isPurchased;
		PurchasedMark.SetActive (IsPurchased);
		Price.SetActive(!IsPurchased);
	}
}
