// Stand-in for 2D Toolkit's UI, part of the renderer: plain components that hold what the HUD
// sets. Nothing is drawn.
using UnityEngine;

public class tk2dCamera : MonoBehaviour { }

public class tk2dSprite : MonoBehaviour { }

public class tk2dClippedSprite : tk2dSprite
{
	public Rect ClipRect = new Rect(0, 0, 1, 1);
}

public class tk2dUIProgressBar : MonoBehaviour
{
	public float Value;
}
