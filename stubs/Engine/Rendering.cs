// Stand-in for Unity's engine (not the real UnityEngine): canvas, rect transform, camera, sprites, text mesh, texture, audio source; nothing is drawn or played.
namespace UnityEngine;

// The root of a UI; the host's display hides its widgets while it is off.
public class Canvas : Behaviour
{
}

// UI placement, beside the Transform; layout groups set it.
public class RectTransform : Component
{
    public Vector2 anchoredPosition, sizeDelta;
}

// A camera only keeps its state: whether it is on, and its field of view.
public class Camera : Behaviour
{
    public float fieldOfView = 60f;
}

// A placeholder picture: only its name tells sprites apart.
public class Sprite : Object
{
    public Sprite(string name) => this.name = name;
}

public class SpriteRenderer : Component
{
    public Sprite sprite;
}

public class TextMesh : Component
{
    public string text = "";
}

public class Texture2D(int width, int height) : Object
{
    public readonly int width = width, height = height;
}

// Plays until stopped (no clips); while disabled or inactive it neither starts nor counts as playing.
public class AudioSource : Behaviour
{
    private bool playing;

    public bool isPlaying => playing && enabled && gameObject.activeInHierarchy;
    public void Play() => playing |= enabled && gameObject.activeInHierarchy;
    public void Stop() => playing = false;
}
