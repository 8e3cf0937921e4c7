/*
 * Builds a level in the editor: the Generate context-menu command reads an XML level file from
 * Art/Levels under the data folder. It creates one UI image object under the canvas for each item
 * element. Each item's image child names the sprite, its rect child gives the top-left position,
 * and the created objects are appended to items.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;
using System.IO;

public class GenerationItems : MonoBehaviour {

    public static GenerationItems Instance;
    public GameObject tmp;
    public GameObject canvas;

    public List<GameObject> items;

    GameLogicFind gamelogicFind;

    Vector3 posPlayer;
    Vector3 posEnemy;

    Vector2 posObj;

    public string nameXML;

    string savesPath;

    string nameImg;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        gamelogicFind = GameLogicFind.Instance;
    }

    string str;
    /// <summary>
    /// Does nothing when the file is missing; this method never clears items, so repeated runs keep
    /// adding to the list.
    /// </summary>
    [ContextMenu("Generate")]
    public void GenItms()
    {
        savesPath = Application.dataPath;
        savesPath += "/Art/Levels/";
        savesPath += nameXML + ".xml";
        if (File.Exists(savesPath))
        {
            using (FileStream fs = File.Open(savesPath, FileMode.Open))
            {
                XmlDocument xmldoc = new XmlDocument();
                // With no resolver the loader does not fetch external DTDs or entities.
                xmldoc.XmlResolver = null;
                xmldoc.Load(fs);
                XmlNodeList itemlist = xmldoc.GetElementsByTagName("item");
                    
                foreach ( XmlNode menu in itemlist )
                {
                   XmlNodeList menuContent = menu.ChildNodes;

                    foreach (XmlNode menuItem in menuContent)
                    {

                        // nameImg and posObj are fields, so an item lacking an image or rect child
                        // reuses the previous item's values.
                        if (menuItem.Name == "image")
                        {
                            nameImg = menuItem.Attributes["path"].Value;
                        }
                        if (menuItem.Name == "rect")
                        {
                            
                            posObj.x = int.Parse(menuItem.Attributes["x"].Value);
                            // Y is negated because anchors and pivot sit at the top-left: XML y
                            // grows downward, local y grows upward, so y 120 places the item at
                            // -120.
                            posObj.y = -int.Parse(menuItem.Attributes["y"].Value);
                        }

                    }

                    GameObject itm = Instantiate(tmp, posObj, new Quaternion(0, 0, 0, 0));
                    itm.transform.SetParent(canvas.transform);
                    RectTransform rt = itm.GetComponent<RectTransform>();
                    // After reparenting, scale is reset and anchors and pivot move to the top-left
                    // before the position is applied, so the position is measured from the canvas
                    // corner.
                    rt.localScale = new Vector3(1, 1, 1);
                    rt.anchorMax = new Vector2(0f, 1f);
                    rt.anchorMin = new Vector2(0f, 1f);
                    rt.pivot = new Vector2(0f, 1f);
                    rt.localPosition = posObj;
                    

                    // Strips file extensions so the name works as a Resources path under
                    // Images/<nameXML>/.
                    nameImg = nameImg.Replace(".png", string.Empty);
                    nameImg = nameImg.Replace(".xml", string.Empty);
                    NortevikUtils.NortevikDebugOut(Resources.Load<Sprite>("Images/" + nameXML + "/" + nameImg));
                    itm.name = nameImg;
                    itm.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("Images/" + nameXML + "/" + nameImg);
                    itm.GetComponent<UnityEngine.UI.Image>().SetNativeSize();
                    items.Add(itm);
                }
            }
        }
    }
}
