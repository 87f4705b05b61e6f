/*
 * Keeps one instance alive across scene loads to carry the scene name to load and the chosen
 * category, level and difficulty, each starting at -1.
 */
using UnityEngine;

public class GlobalManager : MonoBehaviour
{
    public Texture2D buggedAtlasTextureKeepMeAlive;

    public string scene2Load = string.Empty;

    public int categoryId = -1;
    public int quizzLevel = -1;

    public int selectedDif = -1;

    static GlobalManager instance = null;
    public static GlobalManager Instance { get { return instance; } }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            // A later copy removes its component and then its whole GameObject, so that duplicate
            // does nothing more.
            Destroy(this);

            DestroyImmediate(this.gameObject);

            Debug.Log("Destroy Global Manager instance !");

            return;
        }

        instance = this;

        // Passing the component still keeps its GameObject alive across scene loads.
        DontDestroyOnLoad(this);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

}
