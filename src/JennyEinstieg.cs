using UnityEngine;

public class JennyEinstieg : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public WepaonImages[] images;

    public GameObject imageHolder;
    // Update is called once per frame
    void Update()
    {
        string name = "sdfsdfsdf";

        // This runs every frame. If several entries share the name, the last match wins.
        // imageHolder needs a SpriteRenderer.
        for (int i = 0; i < images.Length; i++)
        {
            if(images[i].name.Equals(name))
            {
                imageHolder.GetComponent<SpriteRenderer>().sprite = images[i].image;
            }
        }
    }

    /// <summary>
    /// Serializable so the array can be filled in the Inspector.
    /// </summary>
    [System.Serializable]
    public struct WepaonImages
    {
        public Sprite image;
        public string name;

    }
}
