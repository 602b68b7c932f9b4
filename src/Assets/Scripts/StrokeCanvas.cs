/*
 * Turns placed ink stamps into one baked sprite. DrawStroke spawns ink prefabs into the current
 * stroke list in GameEngine.gStrokes. FinishRender waits for the end of the frame and sets a flag.
 * The camera callbacks then act over two steps: OnPreRender makes a fresh texture and sprite, and
 * OnPostRender copies the render texture into them and swaps the sprite in.
 */
using UnityEngine;
using System.Collections;

public class StrokeCanvas : MonoBehaviour 
{
	SpriteRenderer rend;
	Camera renderCam;
	Material mat;
	Texture2D texture;
	public RenderTexture rt;
	public Sprite sprite;
	bool bStroke = false;
	bool bRender = false;
	Transform InkSprite;

	public Transform[] ink;

	// Use this for initialization
	void Start () 
	{
		bStroke = false;
		bRender = false;
		rt = new RenderTexture(1280,720,16,RenderTextureFormat.Default);
		rt.Create();
		renderCam = GetComponentInChildren<Camera>();
		renderCam.targetTexture = rt;
		mat = new Material(Shader.Find("Particles/Alpha Blended Premultiply"));
		rend = GetComponent<SpriteRenderer>();
		rend.material = mat;
	}

	void Update()
	{
	}
	/// <summary>
	/// The clone index is GameEngine.bCloneCount.Count-1, so both the name suffix and the target
	/// list follow the most recently added stroke group.
	/// </summary>
	public void DrawStroke(Vector3 pos, int type)
	{

		InkSprite = Instantiate(ink[type], pos, Quaternion.identity) as Transform;
		InkSprite.name += "_" + (GameEngine.bCloneCount.Count-1);
		GameEngine.gStrokes[GameEngine.bCloneCount.Count-1].Add(InkSprite.gameObject);

		// Ink types 0–2 go to layer 10 and every other type goes to layer 8.
		if (type<3)
		{
			InkSprite.gameObject.layer = 10;
		}
		else
		{
			InkSprite.gameObject.layer = 8;
		}
	}

	/// <summary>
	/// Waiting for WaitForEndOfFrame lets the stamps placed this frame render before the capture is
	/// armed.
	/// </summary>
	public IEnumerator FinishRender()
	{
		yield return new WaitForEndOfFrame();
		Debug.Log("render start");
		bStroke = true;
	}

	void OnPreRender()
	{
		if(bStroke)
		{
			// The previous capture's sprite and texture are destroyed before new ones are made, so
			// repeated captures do not pile up.
			if(texture != null) { Destroy(sprite); Destroy(texture); }
			texture = new Texture2D(rend.sprite.texture.width,rend.sprite.texture.height);
			sprite = Sprite.Create(texture,rend.sprite.rect,new Vector2(0.5f,0.5f));
			bRender = true;
			bStroke = false;
		}
	}

	void OnPostRender()
	{
		if(bRender)
		{
			RenderTexture.active = rt;
			// ReadPixels copies from the active RenderTexture, which is why rt is made active
			// first.
			sprite.texture.ReadPixels(rend.sprite.rect,0,0);
			sprite.texture.Apply();
			rend.sprite = sprite;
			// The baked sprite now shows the strokes, so the stamps' renderers are hidden instead
			// of destroyed.
			foreach (GameObject b  in GameEngine.gStrokes[GameEngine.bCloneCount.Count-1])
			{
				b.GetComponent<SpriteRenderer>().enabled = false;
			}
			bRender = false;
			// The capture camera is switched off after one capture.
			renderCam.enabled = false;
		}
	}
}
