/*
 * Drives a horizontal volume slider; one script serves the sound and music sliders, told apart by
 * GameObject name. Start places the knob between the start and finish markers by the stored
 * volume. While the primary button is held, Update moves the active knob with the pointer, writes
 * the volume to AppController and refreshes the audio manager. Pointer-enter callbacks choose the
 * active slider through static flags shared by both instances.
 */
using UnityEngine;
using lannebex.domain;

public class VolumController : MonoBehaviour
{
    public GameObject startPoint;
    public GameObject finishPoint;

    float dist;

    /// <summary>
    /// Static so both slider instances see them; entering one slider deactivates the other.
    /// </summary>
    static bool musicpointer = false;
	static bool soundpointer = false;

    Vector3 startSlider;

    RectTransform rect;
	void Start()
    {
        rect = GetComponent<RectTransform>();
        dist = finishPoint.GetComponent<RectTransform>().position.x - startPoint.GetComponent<RectTransform>().position.x;

		if (gameObject.name == "SoundSlider")
		{
            // Example: markers at x 100 and 300 with volume 0.5 place the knob at 200 * 0.5 + 100
            // = 200.
            startSlider = new Vector3(dist * AppController.Instance.SoundVolume + startPoint.GetComponent<RectTransform>().position.x, rect.position.y, rect.position.z);
			NortevikUtils.NortevikDebugOut(startSlider.x);
		}
		else
		{
            startSlider = new Vector3(dist * AppController.Instance.MusicVolume + startPoint.GetComponent<RectTransform>().position.x, rect.position.y, rect.position.z);
		}
        rect.position = startSlider;
		
	}
	
	void Update ()
	{
		if (Input.GetButton("Fire1"))
		{
			if (soundpointer && gameObject.name == "SoundSlider")
			{
                // Leaving the knob's vertical extent ends the drag; the slider stays inactive
                // until its enter callback fires again.
                Vector3 pos = rect.InverseTransformPoint(Input.mousePosition);
				if (pos.y < rect.rect.yMin || pos.y > rect.rect.yMax )
				{
					NortevikUtils.NortevikDebugOut("Exit Sound");
					soundpointer = false;
					return;
				}
			    // The pointer is accepted up to 20 units beyond either marker, but the knob is
			    // clamped to the markers themselves.
			    if (Input.mousePosition.x >= startPoint.GetComponent<RectTransform>().position.x - 20
                    && Input.mousePosition.x <= finishPoint.GetComponent<RectTransform>().position.x + 20)
                {
                    float mousePosition = Mathf.Min(Input.mousePosition.x, finishPoint.GetComponent<RectTransform>().position.x);
					mousePosition = Mathf.Max(mousePosition, startPoint.GetComponent<RectTransform>().position.x);

                    rect.position = new Vector3(mousePosition, rect.position.y, rect.position.z);
			        // Example: markers at 100 and 300 with the pointer at 215 give (215 - 100) /
			        // 200 = 0.575; below 0.1 snaps to 0 and above 0.95 snaps to 1.
			        float volume = (mousePosition - startPoint.GetComponent<RectTransform>().position.x) / dist;
                    if (volume < 0.1)
			        	volume = 0;
                    else if (volume > 0.95f)
                        volume = 1;

                    AppController.Instance.SoundVolume = volume;
			        AppController.Instance.AudioManager.UpdateVolumes();
			    }
			}
			if (musicpointer && gameObject.name == "MusicSlider")
			{
                Vector3 pos = rect.InverseTransformPoint(Input.mousePosition);
				if (pos.y < rect.rect.yMin || pos.y > rect.rect.yMax)
				{
					NortevikUtils.NortevikDebugOut("Exit Music");
					musicpointer = false;
					return;
				}
				// Same steps as the sound branch, writing MusicVolume instead.
				if (Input.mousePosition.x >= startPoint.GetComponent<RectTransform>().position.x - 20
                    && Input.mousePosition.x <= finishPoint.GetComponent<RectTransform>().position.x + 20)
				{
                    float buffer = Mathf.Min(Input.mousePosition.x, finishPoint.GetComponent<RectTransform>().position.x);
					buffer = Mathf.Max(buffer, startPoint.GetComponent<RectTransform>().position.x);

                    rect.position = new Vector3(buffer, rect.position.y, rect.position.z);
					float mus = (buffer - startPoint.GetComponent<RectTransform>().position.x) / dist;
                    if (mus < 0.1)
						mus = 0;
                    else if (mus > 0.95)
                        mus = 1;
                    AppController.Instance.MusicVolume = mus;
                    AppController.Instance.AudioManager.UpdateVolumes();					
				}
			}
		}		
	}
	
	/// <summary>
	/// Pointer-enter handler: sound becomes the active slider and music is deactivated.
	/// </summary>
	public void SoundEnter ()
	{
		NortevikUtils.NortevikDebugOut("Enter Sound");	
		soundpointer = true;
		musicpointer = false;
	}
	
	/// <summary>
	/// Only logs; dragging stops when Update sees the pointer leave the knob's vertical extent.
	/// </summary>
	public void SoundExit ()
	{
		NortevikUtils.NortevikDebugOut("Exit Sound");		
	}
	
	public void MusicEnter ()
	{
		NortevikUtils.NortevikDebugOut("Enter Music");
		musicpointer = true;
		soundpointer = false;
	}
	
	public void MusicExit ()
	{
		NortevikUtils.NortevikDebugOut("Exit Music");
	}
}
