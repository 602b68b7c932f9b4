/*
 * Sets up Everyplay screen recording once per run and turns its thumbnail into UI and shareable
 * images. Awake subscribes the handlers and assigns the shared Global.gThumbnail texture; a
 * recording start asks for a thumbnail and a recording stop turns that texture into a sprite.
 * ShareThumbnail copies the same texture into a new texture before sharing it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReplayVideo : MonoBehaviour {
	
	private bool thumbnailReady = false;
	private int thumbnailWidth = 450;
	private int thumbnailHeight = 254;

	public UI2DSprite mySpriteRenderer = null;
	
	/// <summary>
	/// The Global.bEveryplayInit flag lets only the first instance subscribe, so events are not
	/// delivered several times after scene reloads; later instances skip this whole block.
	/// </summary>
	void Awake() {
		if (!Global.bEveryplayInit) {
			Debug.Log ("Init Everyplay");
			// Subscribe to Everyplay events
			Everyplay.ReadyForRecording += OnReadyForRecording;
			
			// Create a thumbnail texture
			Global.gThumbnail = new Texture2D(thumbnailWidth, thumbnailHeight, TextureFormat.RGBA32, false);
			Global.gThumbnail.wrapMode = TextureWrapMode.Clamp;
			
			// Assign the thumbnail texture used by Everyplay
			Everyplay.SetThumbnailTargetTexture(Global.gThumbnail);
			
			// Subscribe to Everyplay events
			Everyplay.ThumbnailTextureReady += ThumbnailReadyAtTexture;
			Everyplay.RecordingStarted += RecordingStarted;
			Everyplay.RecordingStopped += RecordingStopped;
			Everyplay.SetAudioResamplerQuality(1);
			Everyplay.SetLowMemoryDevice(true);
			Global.bEveryplayInit = true;
		}
	}
	
	public void OnReadyForRecording(bool enabled) {
		if (enabled) {
			Debug.Log("Everyplay Device Supported");
		} else {
			Debug.Log("Everyplay Device Not Supported");
		}
	}
	
	/// <summary>
	/// Asking for the thumbnail here means Everyplay writes it into Global.gThumbnail, the target
	/// texture assigned in Awake.
	/// </summary>
	public void RecordingStarted() {
		Debug.Log ("Recording Started");
		Debug.Log ("take thumbnail");
		Everyplay.TakeThumbnail();
	}

	private void ThumbnailReadyAtTexture(Texture2D texture, bool portrait) {
		Debug.Log("Thumbnail Ready");
	}
	
	public void RecordingStopped() {
		Debug.Log("Recording Stopped");
		UpdateSprite ();
	}
	
	/// <summary>
	/// Blitting into a temporary render texture and reading it back produces a new RGB24 texture
	/// whose pixels are in CPU memory. ReadPixels reads from RenderTexture.active, so the previous
	/// active target is put back afterwards. When no thumbnail texture exists, nothing is shared.
	/// </summary>
	public void ShareThumbnail(string caption, string description) {
		
		RenderTexture renderTexture = null;
		if (Global.gThumbnail != null)  {
			renderTexture = new RenderTexture (Global.gThumbnail.width, Global.gThumbnail.height, 0, RenderTextureFormat.ARGB32);
			RenderTexture oldRenderTexture = RenderTexture.active;
			RenderTexture.active = renderTexture;
			Graphics.Blit (Global.gThumbnail, renderTexture);

			Texture2D newTexture = new Texture2D (Global.gThumbnail.width, Global.gThumbnail.height, TextureFormat.RGB24, false);
			newTexture.ReadPixels (new Rect (0, 0, Global.gThumbnail.width, Global.gThumbnail.height), 0, 0);
			newTexture.Apply ();
			RenderTexture.active = oldRenderTexture;
			Destroy (renderTexture);
			SPShareUtility.ShareMedia (caption, description, newTexture);
		}
	}

	IEnumerator TakeThumbnail(){
		yield return new WaitForSeconds(0.5f);
		Debug.Log ("take thumbnail");
		Everyplay.TakeThumbnail();
	}
	
	/// <summary>
	/// The sprite covers the full 450x254 thumbnail with a centred pivot (0.5, 0.5) and is placed
	/// on the UI2DSprite of the object named img_EveryPlay.
	/// </summary>
	private void UpdateSprite() {
		Debug.Log("Create Thumbnail Sprite");
		Sprite thumbnailImage = Sprite.Create (Global.gThumbnail, new Rect(0, 0, thumbnailWidth, thumbnailHeight), new Vector2(0.5f,0.5f));
		
		
		Debug.Log("Update Sprite");
		UI2DSprite ddd = GameObject.Find ("img_EveryPlay").GetComponent<UI2DSprite> ();
		if (ddd != null) {

			ddd.sprite2D = thumbnailImage;
		}

	}
}
