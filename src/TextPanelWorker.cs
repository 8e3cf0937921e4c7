/*
 * Lays out task entries across one or two centred rows of this panel. initTextPanelWorker must run
 * first: it measures a sample entry to set the shared spacing in AppController's GUIParams and
 * derives the panel size and row heights. TryAddWord instantiates an entry from TextPrefab and
 * keeps it only if it fits the current row budget. ArrangeWords then recomputes the row split,
 * positions every entry and rebuilds delimiters between neighbours. _wordsList order is the layout
 * order, and image-finding mode sizes entries from the panel height instead of from text.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using lannebex.domain;
using System;

public class TextPanelWorker : MonoBehaviour {

    /// <summary>
    /// The result of TryAddWord: Ignored when an entry with that name already exists, and
    /// NoFreeSpace when the new entry was created and destroyed again because it did not fit.
    /// </summary>
    public enum AddWordResult {
        Ignored = 0,
        WasAdded = 1,
        NoFreeSpace = -1,
    }

    /// <summary>
    /// x is the panel width; y is twice the negated local y position rather than the rect height,
    /// and all row heights and image sizes derive from it.
    /// </summary>
    private Vector2 _textPanelSize;
    private List<GameObject> _wordsList = new List<GameObject>();

    private int _actualStringsCount = 0;
    /// <summary>
    /// Is -1 while every entry fits on one row; otherwise it is the list index where the second row
    /// starts.
    /// </summary>
    private int _indexOfFirstWordOnSecondString = -1;

    private List<GameObject> _delimitersList = new List<GameObject>();

    public int WordsCount {
        get { return _wordsList.Count; }
    }

    public UnityEngine.Object TextPrefab;
    public UnityEngine.Object DelimiterPrefab;

    /// <summary>
    /// Kept so that entries added later get the same highlight state as the existing ones.
    /// </summary>
    bool wordsIsHighlited = false;

    // Hardcoded!!!
    private float _ySingleLine; 
    private float _yFirstLine;  
    private float _ySecondLine; 


    public void initTextPanelWorker() {
        var text = gameObject.GetComponent<Text>();

        if (null != text) {
            text.fontSize = AppController.Instance.GUIParams.TextParams.TaskPanelTextSize;
            text.resizeTextForBestFit = true;
            text.resizeTextMinSize = 10;
            text.resizeTextMaxSize = 30;
            text.horizontalOverflow = HorizontalWrapMode.Wrap;
            text.verticalOverflow = VerticalWrapMode.Truncate;
        }

        // Аккуратно!!! Hardcoded!!!

        var testTextPanelGameObject = Instantiate(TextPrefab) as GameObject;
        var testTaskObjectScript = testTextPanelGameObject.GetComponent<TaskObjectScript>();

        // A throwaway "WMW" entry at the word font size supplies the measured width and height
        // used as the minimum spacing between entries.
        testTaskObjectScript.TextScript.fontSize = AppController.Instance.GUIParams.TextParams.WordsTextSize;
        testTaskObjectScript.TextScript.text = "WMW";

        _textPanelSize = new Vector2(gameObject.GetComponent<RectTransform>().rect.width,
            -gameObject.GetComponent<RectTransform>().localPosition.y * 2);

        if (GameLogicFind.Instance != null) {
            if (GameLogicFind.Instance.isFindImage == false) {
                AppController.Instance.GUIParams.TextMinHorizontalSpacing = testTaskObjectScript.TextScript.preferredWidth;
            } else {
                // In image mode, the horizontal spacing is 70% of the panel height rather than a
                // text measurement.
                AppController.Instance.GUIParams.TextMinHorizontalSpacing = (_textPanelSize.y) * 7 / 10;
            }
        } else {
            AppController.Instance.GUIParams.TextMinHorizontalSpacing = testTaskObjectScript.TextScript.preferredWidth;
        }

        // Vertical spacing is half the sample's preferred height.
        AppController.Instance.GUIParams.TextMinVerticalSpacing = testTaskObjectScript.TextScript.preferredHeight / 2.0f;

        // Rows sit at fixed fractions of the panel height: half for a single row, and 75% and 30%
        // for the two rows.
        _ySingleLine = _textPanelSize.y / 2.0f;
        _yFirstLine = _textPanelSize.y * 0.75f;
        _ySecondLine = _textPanelSize.y * 0.3f;
        
        // Clean
        Destroy(testTextPanelGameObject);
    }

    public AddWordResult TryAddWord(string itemName, string word, int count = 1) {
        // Refreshes the row split from the current list so the fit check below reflects any
        // removals made since the last layout.
        recalculateParams();
        
        // Duplicate names are rejected before anything is instantiated.
        var itemObject = GetElementWithName(itemName, false);
        if (null != itemObject) {
            return AddWordResult.Ignored;
        }
        
        var wordObject = Instantiate(TextPrefab) as GameObject;
        wordObject.name = itemName;
        var taskObject = wordObject.GetComponent<TaskObjectScript>();

        if (GameLogicFind.Instance != null && GameLogicFind.Instance.isFindImage == true) {
            // Both contour images load the same sprite from Resources at Images/<active
            // scene>/<itemName>_contour.
            string path = "Images/" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "/" + itemName + "_contour";
            taskObject.ImageScript.sprite = Resources.Load<Sprite>(path);
            taskObject.SmallImageScript.sprite = Resources.Load<Sprite>(path);
        }

        taskObject.Count = count;
        taskObject.BaseText = word;
        taskObject.UpdateText();

        if (GameLogicFind.Instance != null) {
            if (GameLogicFind.Instance.isFindImage == false) {
                taskObject.TextScript.fontSize = AppController.Instance.GUIParams.TextParams.WordsTextSize;
            }
        } else {    
            taskObject.TextScript.fontSize = AppController.Instance.GUIParams.TextParams.WordsTextSize;
        }
        
        taskObject.ItemName = itemName;
        taskObject.SetHighlighted(wordsIsHighlited);

        if (GameLogicFind.Instance != null) {
            if (GameLogicFind.Instance.isFindImage == false) {
                wordObject.GetComponent<RectTransform>().sizeDelta
                    = new Vector2(taskObject.TextScript.preferredWidth, taskObject.TextScript.preferredHeight);
            } else {
                // In image mode, the label is hidden and the entry becomes a box as wide as the
                // panel height and 70% as tall.
                taskObject.TextScript.enabled = false;
                wordObject.GetComponent<RectTransform>().sizeDelta
                    = new Vector2(_textPanelSize.y, _textPanelSize.y * 7 / 10);
            }
        } else { 
            wordObject.GetComponent<RectTransform>().sizeDelta
                = new Vector2(taskObject.TextScript.preferredWidth, taskObject.TextScript.preferredHeight);
        }

        // The first entry is always accepted.
        if (_wordsList.Count == 0) {
            wordObject.transform.SetParent(this.gameObject.transform, false);
            _wordsList.Add(wordObject);

            _actualStringsCount = 1;
        } else {
            // Check if word can be adjusted in single line

            float actualLengthNeeded = 0;
            float wordsLengthInList = GetWordsLengthInList();
            // Each existing entry adds one spacing, so the candidate is measured after its own
            // gap. For example, on a 600-wide panel with spacing 50 and entries 100 and 120 wide,
            // this gives 320; a 250-wide word then needs 570, which is under 600, so it fits on
            // row one.
            wordsLengthInList += _wordsList.Count * AppController.Instance.GUIParams.TextMinHorizontalSpacing;
            
            if (GameLogicFind.Instance != null) {
                if (GameLogicFind.Instance.isFindImage == false) {
                    actualLengthNeeded = wordsLengthInList + taskObject.TextScript.preferredWidth;
                } else {
                    actualLengthNeeded = wordsLengthInList + _textPanelSize.y;
                }
            } else {
                actualLengthNeeded = wordsLengthInList + taskObject.TextScript.preferredWidth;
            }

            // The check is strict, so an exact fit falls through to the two-row path.
            if (actualLengthNeeded < _textPanelSize.x) {
                wordObject.transform.SetParent(this.gameObject.transform, false);
                _wordsList.Add(wordObject);

                _actualStringsCount = 1;
            }
            // Try to place on two strings
            else if (GameLogicFind.Instance != null) {
                // A second row is only tried when GUIParams allows two strings and image mode is
                // off; otherwise the entry is destroyed and NoFreeSpace is returned.
                if (AppController.Instance.GUIParams.StringsCount == 2 && GameLogicFind.Instance.isFindImage == false) {
                    // The first entry that overflows row one opens the second row and records its
                    // index.
                    if (_indexOfFirstWordOnSecondString == -1) {
                        wordObject.transform.SetParent(this.gameObject.transform, false);
                        _indexOfFirstWordOnSecondString = _wordsList.Count;
                        _wordsList.Add(wordObject);

                        _actualStringsCount = 2;
                    } else {
                        // Later entries must fit in the width left on the second row, measured
                        // from its first index with one spacing per entry already there.
                        var lengthInList = GetWordsLength(_indexOfFirstWordOnSecondString, _wordsList.Count);
                        lengthInList += (_wordsList.Count - _indexOfFirstWordOnSecondString) * AppController.Instance.GUIParams.TextMinHorizontalSpacing;

                        if (taskObject.TextScript.preferredWidth + lengthInList < _textPanelSize.x) {
                            wordObject.transform.SetParent(this.gameObject.transform, false);
                            _wordsList.Add(wordObject);
                        } else {
                            Destroy(wordObject);
                            return AddWordResult.NoFreeSpace;
                        }
                    }
                }
                else {
                    Destroy(wordObject);
                    return AddWordResult.NoFreeSpace;
                }
            } else {
                // Uses the same two-row logic for scenes without a GameLogicFind instance, where
                // image mode cannot apply.
                if (AppController.Instance.GUIParams.StringsCount == 2) {
                    if (_indexOfFirstWordOnSecondString == -1) {
                        wordObject.transform.SetParent(this.gameObject.transform, false);
                        _indexOfFirstWordOnSecondString = _wordsList.Count;
                        _wordsList.Add(wordObject);

                        _actualStringsCount = 2;
                    } else {
                        var lengthInList = GetWordsLength(_indexOfFirstWordOnSecondString, _wordsList.Count);
                        lengthInList += (_wordsList.Count - _indexOfFirstWordOnSecondString) * AppController.Instance.GUIParams.TextMinHorizontalSpacing;

                        if (taskObject.TextScript.preferredWidth + lengthInList < _textPanelSize.x) {
                            wordObject.transform.SetParent(this.gameObject.transform, false);
                            _wordsList.Add(wordObject);
                        } else {
                            Destroy(wordObject);
                            return AddWordResult.NoFreeSpace;
                        }
                    }
                }
                else {
                    Destroy(wordObject);
                    return AddWordResult.NoFreeSpace;
                }
            }
        }

        return AddWordResult.WasAdded;
    }

    /// <summary>
    /// Rebuilds the row count and split index from entry widths alone. It accumulates widths plus
    /// spacing from the first entry and marks the first entry that reaches the panel width as the
    /// start of row two. Everything after that index belongs to row two whatever its length, so the
    /// count never exceeds 2.
    /// </summary>
    private void recalculateParams() {
        if (_wordsList.Count == 0) {
            _actualStringsCount = 0;
            _indexOfFirstWordOnSecondString = -1;
            return;
        }

        float curAccum = _wordsList[0].GetComponent<RectTransform>().sizeDelta.x;
        _actualStringsCount = 1;
        _indexOfFirstWordOnSecondString = -1;

        for (int i = 1; i < _wordsList.Count; i++) {
            float newAccum = curAccum + AppController.Instance.GUIParams.TextMinHorizontalSpacing
                + _wordsList[i].GetComponent<RectTransform>().sizeDelta.x;

            // For example, on a 600-wide panel with spacing 50 and widths 200, 200 and 200: 450
            // fits, but 700 does not, so row two starts at index 2.
            if (newAccum < _textPanelSize.x) {
                curAccum = newAccum;
                _actualStringsCount = 1;
                _indexOfFirstWordOnSecondString = -1;
            } else {
                _actualStringsCount = 2;
                _indexOfFirstWordOnSecondString = i;

                break;
            }
        }
    }

    private void AddDelimiter(Vector2 position) {
        // Without a delimiter prefab, the layout simply has no separators.
        if (null == DelimiterPrefab) {
            return;
        }

        var delimiter = Instantiate(DelimiterPrefab) as GameObject;
        delimiter.transform.SetParent(this.gameObject.transform, false);

        var rectTransform = delimiter.GetComponent<RectTransform>();
        var text = delimiter.GetComponent<Text>();

        // The delimiter is sized to its own text and placed at the given point.
        rectTransform.sizeDelta = new Vector2(text.preferredWidth, text.preferredHeight);
        rectTransform.localPosition = position;

        _delimitersList.Add(delimiter);
    }

    /// <summary>
    /// Delimiters are destroyed and rebuilt from scratch on every ArrangeWords call.
    /// </summary>
    private void RemoveAllDelimiters() {
        foreach (var i in _delimitersList) {
            Destroy(i);
        }

        _delimitersList.Clear();
    }

    public void ArrangeWords() {
        recalculateParams();

        RemoveAllDelimiters();

        if (_actualStringsCount == 0) {
            return;
        }

        // Single row: the total width is the entries plus one spacing between each neighbouring
        // pair, and the row is centred by starting at half the leftover width.
        if (_actualStringsCount == 1) {
            float actualLengthNeeded = GetWordsLengthInList();
            actualLengthNeeded += AppController.Instance.GUIParams.TextMinHorizontalSpacing * (_wordsList.Count - 1);

            // First word position
            float curX = 0;
            
            if (GameLogicFind.Instance != null) {
                if (GameLogicFind.Instance.isFindImage == true) {
                    // In image mode, one extra spacing is added before halving, which shifts the
                    // row right by half a spacing.
                    curX = (_textPanelSize.x - actualLengthNeeded + AppController.Instance.GUIParams.TextMinHorizontalSpacing) / 2.0f;
                } else {
                    curX = (_textPanelSize.x - actualLengthNeeded) / 2.0f;
                }
            } else {
                curX = (_textPanelSize.x - actualLengthNeeded) / 2.0f;
            }

            // foreach like code resulst
            // in too many new/delete on device and it crashes
            for (var index = 0; index < _wordsList.Count; ++index) {
                var i = _wordsList[index];

                var rectTransform = i.GetComponent<RectTransform>();
                rectTransform.localPosition = new Vector3(curX, _ySingleLine, rectTransform.localPosition.z);

                if (GameLogicFind.Instance != null) {
                    // A delimiter goes halfway into the gap after every entry except the last, and
                    // none are added in image mode.
                    if (index < (_wordsList.Count - 1) && GameLogicFind.Instance.isFindImage == false) {
                        AddDelimiter(new Vector2(curX + rectTransform.sizeDelta.x + AppController.Instance.GUIParams.TextMinHorizontalSpacing / 2.0f, _ySingleLine));
                    }
                } else {
                    if (index < (_wordsList.Count - 1)) {
                        AddDelimiter(new Vector2(curX + rectTransform.sizeDelta.x + AppController.Instance.GUIParams.TextMinHorizontalSpacing / 2.0f, _ySingleLine));
                    }
                }
                curX = curX + rectTransform.sizeDelta.x + AppController.Instance.GUIParams.TextMinHorizontalSpacing;
            }

            return;
        }

        if (_actualStringsCount == 2) {
            // First string
            float actualLengthNeeded = GetWordsLength(0, _indexOfFirstWordOnSecondString);
            // First row: the entries before the split index are centred the same way as a single
            // row.
            actualLengthNeeded += AppController.Instance.GUIParams.TextMinHorizontalSpacing * (_indexOfFirstWordOnSecondString - 1);

            // First word position
            float curX = (_textPanelSize.x - actualLengthNeeded) / 2.0f;

            for (var index = 0; index < _indexOfFirstWordOnSecondString; ++index) {
                var i = _wordsList[index];
                
                var rectTransform = i.GetComponent<RectTransform>();
                rectTransform.localPosition = new Vector3(curX, _yFirstLine, rectTransform.localPosition.z);

                if (index < (_indexOfFirstWordOnSecondString - 1)) {
                    AddDelimiter(new Vector2(curX + rectTransform.sizeDelta.x + AppController.Instance.GUIParams.TextMinHorizontalSpacing / 2.0f, _yFirstLine));
                }
                
                curX = curX + rectTransform.sizeDelta.x + AppController.Instance.GUIParams.TextMinHorizontalSpacing;
            }
            
            // Second string
            var numOfWordsOnSecondString = _wordsList.Count - _indexOfFirstWordOnSecondString;
            float secondStringLength = 0;

            // Shrink (on one string)
            do {
                // The second row shrinks from the right. While its width reaches the panel width
                // it drops its last entry, stopping at one entry even if that entry is too wide.
                // For example, with three 300-wide tail entries and spacing 50 on a 600 panel, the
                // widths go 1000, 650, then 300, so one entry remains.
                secondStringLength = GetWordsLength(_indexOfFirstWordOnSecondString, numOfWordsOnSecondString + _indexOfFirstWordOnSecondString);
                secondStringLength += AppController.Instance.GUIParams.TextMinHorizontalSpacing * (numOfWordsOnSecondString - 1);
                
                if (secondStringLength < _textPanelSize.x || numOfWordsOnSecondString == 1) {
                    break;
                }

                if (numOfWordsOnSecondString > 1) {
                    --numOfWordsOnSecondString;
                }

            } while (numOfWordsOnSecondString >= 1);

            // First word position
            curX = (_textPanelSize.x - secondStringLength) / 2.0f;

            // Why not foreach? cause there crash on device
            for (var index = _indexOfFirstWordOnSecondString; index < (_indexOfFirstWordOnSecondString + numOfWordsOnSecondString); ++index) {
                var i = _wordsList[index];
                
                var rectTransform = i.GetComponent<RectTransform>();
                rectTransform.localPosition = new Vector3(curX, _ySecondLine, rectTransform.localPosition.z);

                if (index < (_indexOfFirstWordOnSecondString + numOfWordsOnSecondString - 1)) {
                    AddDelimiter(new Vector2(curX + rectTransform.sizeDelta.x + AppController.Instance.GUIParams.TextMinHorizontalSpacing / 2.0f, _ySecondLine));
                }

                curX = curX + rectTransform.sizeDelta.x + AppController.Instance.GUIParams.TextMinHorizontalSpacing;
            }
            
            // Entries dropped from the second row stay in the list but are moved to y equal to
            // minus the panel height, under the visible rows.
            for (var index = _indexOfFirstWordOnSecondString + numOfWordsOnSecondString; index < (_wordsList.Count); ++index) {
                var i = _wordsList[index];
                
                var rectTransform = i.GetComponent<RectTransform>();
                rectTransform.localPosition = new Vector3(curX, -_textPanelSize.y, rectTransform.localPosition.z);
            }
        }
    }

    /// <summary>
    /// Removing the entry from the list before destroying it keeps later layout passes from
    /// touching it; the remaining entries keep their positions until ArrangeWords runs again.
    /// </summary>
    public void removeComponent(GameObject component) {
        _wordsList.Remove(component);
        Destroy(component);
    }

    /// <summary>
    /// A linear search by ItemName that returns the first match, or null when nothing matches; with
    /// ignorePickedItems set, a picked entry is skipped.
    /// </summary>
    public GameObject GetElementWithName(string itemName, bool ignorePickedItems) {
        for (int i = 0; i < _wordsList.Count; ++i) {
            var go = _wordsList[i];
            var taskObjectScript = go.GetComponent<TaskObjectScript>();

            if (taskObjectScript.ItemName.Equals(itemName)) {
                if (ignorePickedItems && taskObjectScript.IsPicked) {
                    continue;
                }
                return go;
            }
        }

        return null;
    }

    /// <summary>
    /// Matches on the displayed label, which includes any " xN" or pair wording from UpdateText,
    /// not on BaseText.
    /// </summary>
    public GameObject GetElementWithText(string itemText, bool ignorePickedItems) {
        foreach (var i in _wordsList) {
            var taskObjectScript = i.GetComponent<TaskObjectScript>();
            if (taskObjectScript.TextScript.text.Equals(itemText)) {
                if (ignorePickedItems && taskObjectScript.IsPicked) {
                    continue;
                }
                return i;
            }
        }

        return null;
    }


    private float GetWordsLengthInList() {
        return GetWordsLength(0, _wordsList.Count);
    }

    /// <summary>
    /// Sums sizeDelta widths over the half-open range from index1 up to but not including index2;
    /// callers add the spacing themselves.
    /// </summary>
    private float GetWordsLength(int index1, int index2) {
        float len = 0;

        for (var i = index1; i < index2; ++i) {
            var go = _wordsList[i];
            len += go.GetComponent<RectTransform>().sizeDelta.x;
        }

        return len;
    }

    public void HighlightWords(bool isHighlighted)
    {
        wordsIsHighlited = isHighlighted;
        for (int i = 0; i < _wordsList.Count; ++i)
        {
            var go = _wordsList[i];
            var taskObjectScript = go.GetComponent<TaskObjectScript>();
            taskObjectScript.SetHighlighted(wordsIsHighlited);
            
        }
    }

    /// <summary>
    /// Shows or hides the panel's own Text component, the one initTextPanelWorker set to best fit,
    /// and replaces its content.
    /// </summary>
    public void DisplayText(bool enable, string text)
    {
        gameObject.GetComponent<Text>().enabled = enable;
        gameObject.GetComponent<Text>().text = text;
    }
}
