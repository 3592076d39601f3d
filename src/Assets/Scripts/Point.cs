/*
 * Shows a map point's icon by mod: 0, 1 and 2 pick GUI_spire, GUI_sworld and GUI_horse on the
 * Image, and any other value keeps the current sprite. Win shows GUI_win and activates every point
 * in next.
 */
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

    public void Win()
    {
        gameObject.GetComponent<Image>().sprite = GUI_win;
        for (var i = 0 ; i < next.Length ; ++i) next[i].gameObject.SetActive(true);
    }

    // Update is called once per frame
    public void Update()
    {
    }
}
