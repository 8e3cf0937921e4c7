/*
 * Static helpers over lists of GameObjects that identify each object either by its own name or, in
 * the Image variants, by the sprite name of its Image component; the Image variants skip objects
 * that lack an Image or a sprite. The Add, Split, Remove and Randomize methods change lists passed
 * in by the caller without clearing them first, while the Get methods build and return new lists.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public static class ItemsHelper
{
    /// <summary>
    /// Appends each name not yet present, so a name repeated inside newItems is still added only
    /// once. Contains is a linear search, so the cost grows with both list sizes.
    /// </summary>
    public static void AddUniqueObjectNamesToList(List<string> playedItemsNames, List<GameObject> newItems)
    {
        for (int i = 0; i < newItems.Count; i++)
        {
            GameObject newItem = newItems[i];
            if (! playedItemsNames.Contains(newItem.name)) {
                playedItemsNames.Add(newItem.name);
            }
        }
    }

    public static void AddUniqueObjectImageNamesToList(List<string> playedItemsNames, List<GameObject> newItems)
    {
        for (int i = 0; i < newItems.Count; i++)
        {
            GameObject newItem = newItems[i];
            Image image = newItem.GetComponent<Image>();
            if (null != image && null != image.sprite)
            {
                string newItemName = image.sprite.name;
                if (!playedItemsNames.Contains(newItemName))
                {
                    playedItemsNames.Add(newItemName);
                }
            }
        }
    }

    /*
     * return value: 
     * List<GameObject> playedItems
     * List<GameObject> nonplayedItems
     */
    public static void SplitItemsObjsByNames(List<string> playedItemsNames, List<GameObject> allItems,
        List<GameObject> playedItems, List<GameObject> nonplayedItems)
    {
        // Every item lands in exactly one of the two output lists, in input order; items are
        // matched by GameObject name, not by reference.
        for (int i = 0; i < allItems.Count; i++)
        {
            GameObject item = allItems[i];
            if (playedItemsNames.Contains(item.name))
            {
                playedItems.Add(allItems[i]);
            }
            else
            {
                nonplayedItems.Add(allItems[i]);
            }
        }
    }

    public static void SplitItemsObjsByImageNames(List<string> playedItemsNames, List<GameObject> allItems,
    List<GameObject> playedItems, List<GameObject> nonplayedItems)
    {
        // Unlike SplitItemsObjsByNames, an item without an Image or sprite goes into neither list,
        // so the two outputs can total fewer items than allItems.
        for (int i = 0; i < allItems.Count; i++)
        {
            GameObject item = allItems[i];
            Image image = item.GetComponent<Image>();
            if (null != image && null != image.sprite)
            {
                string itemSpriteName = image.sprite.name;
                if (playedItemsNames.Contains(itemSpriteName))
                {
                    playedItems.Add(allItems[i]);
                }
                else
                {
                    nonplayedItems.Add(allItems[i]);
                }
            }
        }
    }

    public static void RemoveListFromList(List<GameObject> baseList, List<GameObject> thingsToRemove)
    {
        // Walks backwards so that RemoveAt only shifts indices already visited; every occurrence
        // of a listed object is removed.
        for (int i = baseList.Count-1; i >=0 ; i--)
        {
            if (thingsToRemove.Contains(baseList[i]))
            {
                baseList.RemoveAt(i);
            }
        }

    }

    public static List<GameObject> GetElementsWithName(List<GameObject> list, string name)
    {
        List<GameObject> resultList = new List<GameObject>();
        for (int i = 0; i < list.Count; i++)
        {
            // Equals is called on name, so a null name throws NullReferenceException as soon as
            // the list has an element.
            if (name.Equals(list[i].name))
            {
                resultList.Add(list[i]);
            }
        }
        return resultList;

    }

    public static List<GameObject> GetElementsWithImageName(List<GameObject> list, string ImageName)
    {
        List<GameObject> resultList = new List<GameObject>();
        for (int i = 0; i < list.Count; i++)
        {
            Image image = list[i].GetComponent<Image>();
            if (null != image && null != image.sprite)
            {
                string itemSpriteName = image.sprite.name;
                if (ImageName.Equals(itemSpriteName))
                {
                    resultList.Add(list[i]);
                }
            }
        }

        return resultList;

    }

    public static List<string> GetElementsNames(List<GameObject> list)
    {
        List<string> resultList = new List<string>();
        for (int i = 0; i < list.Count; i++)
        {
            resultList.Add(list[i].name);
        }
        return resultList;
    }

    /// <summary>
    /// The result may be shorter than the input and can contain repeated sprite names.
    /// </summary>
    public static List<string> GetElementsImageNames(List<GameObject> list)
    {
        List<string> resultList = new List<string>();
        for (int i = 0; i < list.Count; i++)
        {
            Image image = list[i].GetComponent<Image>();
            if (null != image && null != image.sprite)
            {
                string itemSpriteName = image.sprite.name;
                resultList.Add(itemSpriteName);
            }
            
        }
        return resultList;
    }

    /// <summary>
    /// Fisher–Yates shuffle. Random.Range with ints excludes its upper bound, so k lies in 0..n and
    /// an element can stay in place. For three items it swaps index 2 with one of indices 0 to 2,
    /// then index 1 with 0 or 1; lists of zero or one item are left unchanged.
    /// </summary>
    public static void RandomizeList(List<GameObject> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            GameObject value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

}
