/*
 * Shows the zoom hint for the input device: a wheel picture when a mouse is present, otherwise a
 * pinch picture. The close button is enabled after two seconds, and closing fires the animator
 * trigger, then deactivates the panel one second later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ZoomInfoManager : MonoBehaviour {
	
	public Sprite wheelZoom;
	public Sprite touchZoom;
	public GameObject zoomImage;
	public GameObject closeButton;

	void Start () 
	{ 
		SetupInfoPanel();
	}

	public void SetupInfoPanel()
	{
		// get zoom info
		if(Input.mousePresent)
		{
			// wheel zoom
			zoomImage.GetComponent<Image>().sprite = wheelZoom;
		}
		else
		{
			// pinch to zoom
			zoomImage.GetComponent<Image>().sprite = touchZoom;
		}

		StartCoroutine(ReadyToClose());
	}
	
	IEnumerator ReadyToClose()
	{
		yield return new WaitForSeconds(2);
		
		closeButton.GetComponent<Button>().interactable = true;
	}

	public void CloseButton()
	{
		GetComponent<Animator>().SetTrigger("closeZoomInfoPanel");

		StartCoroutine(ClosePanelAfterSecond());
	}

	IEnumerator ClosePanelAfterSecond()
	{
		yield return new WaitForSeconds(1);

		gameObject.SetActive(false);
	}
}
