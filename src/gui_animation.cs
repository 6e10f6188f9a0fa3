/*
 * Flips through the ani textures as a frame-by-frame animation, drawing the current one in a fixed
 * rectangle on each repaint, once a frame.
 */
using UnityEngine;

public class gui_animation : MonoBehaviour {

	private float fps = 10.0f;
	public Texture2D[] ani;
	private int nowFram;
	private float time;

	void OnGUI () {
		if (Event.current.type == EventType.Repaint)
			DrawAnimation (ani);
	}

	void DrawAnimation (Texture2D[] tex)
	{
		time = time + Time.deltaTime;

		// 1/fps is 0.1 seconds, so the frame advances at most ten times per second and wraps back
		// to 0 after the last texture.
		if (time >= 1/fps) {
			nowFram++;
			time = 0;
			if (nowFram >= tex.Length) {
				nowFram = 0;
			}
		}

		GUI.DrawTexture (new Rect (100, 100, 40, 60), tex [nowFram]);
	}
}
