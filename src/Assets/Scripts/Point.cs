using UnityEngine;
using UnityEngine.UI;

public class Point : MonoBehaviour
{
    public int diff;
    public int mod;

    public Sprite GUI_spire;
    public Sprite GUI_sworld;
    public Sprite GUI_horse;
    public Sprite GUI_win;

    public Point[] next;

    // Use this for initialization
    public void Start()
    {
        if (mod == 0) gameObject.GetComponent<Image>().sprite = GUI_spire;
        if (mod == 1) gameObject.GetComponent<Image>().sprite = GUI_sworld;
        if (mod == 2) gameObject.GetComponent<Image>().sprite = GUI_horse;
    }

    // Update is called once per frame
    public void Update()
    {
    }
}
