using UnityEngine;

[RequireComponent (typeof(Projector))]
public class AnimatedPrjector : MonoBehaviour {
	//array that holds the textures we want to iterate through
	public Texture2D[] frames;

	//the frames per second the animation plays at
	public float fps = 30.0f;

	//array index
	private int frameIndex;

	private Projector projector;

	// Use this for initialization
	void Start () {
		projector = GetComponent<Projector>();
		// Interval is 1/fps seconds, so fps must be nonzero. At 30 fps the frame changes about
		// every 0.033 s.
		InvokeRepeating("NextFrame", 0, 1/fps);
    }
	
	// Called repeatedly at the animation's frame rate
	void NextFrame () {
		//update the projector's material to the next frame.
		projector.material.SetTexture("_ShadowTex", frames[frameIndex]);
		// Wraps back to the first frame. An empty frames array throws here.
		frameIndex = (frameIndex + 1) % frames.Length;
	}
}
