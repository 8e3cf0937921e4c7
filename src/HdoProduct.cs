/*
 * Holds one shop product's display text, price string and owned and available flags as a record
 * that Unity's JsonUtility can write and read. The purchasing code keeps these records in
 * PlayerPrefs under the product id.
 */
using UnityEngine;
using System;

[Serializable]
public class HdoProduct {

    public String ProductId;
    public String Title;
    public String Description;
    public String Price;
    public bool Owned;
    public bool Avaliable;

    public HdoProduct(string ProductId, string Title, string Description, string Price, bool Owned,bool Avaliable )
    {
        this.ProductId = ProductId;
        this.Title = Title;
        this.Description = Description;
        this.Price = Price;
        this.Owned = Owned;
        this.Avaliable = Avaliable;
    }

    public static HdoProduct HdoProductFromJSON(string jsonString)
    {

        HdoProduct productConfig = JsonUtility.FromJson<HdoProduct>(jsonString);
        return productConfig;
    }

  
}
