using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button), typeof(Text))]
public class Tile : MonoBehaviour
{
    // "X" for a gold mine, else the count of gold mines around it ("" for none).
    public string Value = string.Empty;
    public bool IsOpened;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnPressed);
    }

    void OnPressed()
    {
        GameController.instance.OnTilePressed(this);
    }

    public void SetTilePressed()
    {
        IsOpened = true;
        GetComponent<Button>().interactable = false;
        GetComponent<Text>().text = Value;
    }
}
