/*
 * Shop panel for buying soldier tiers 1 to 5 with kills, strictly in order. The kill total and the
 * highest owned tier persist through the PlayerPrefs keys "Kill" and "sold_max".
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ShopMenu : MonoBehaviour
{
	public GameController main;
	public GameObject menu;
	public GameObject ShopPanel;
	public UnityEngine.UI.Image[] store;
	public UnityEngine.UI.Text Text_kill_menu;
	public GameObject[] text;
	public int[] cost;
	public Color SoldColor;
	public virtual void Start() {
	}
	public virtual void Update() {
		if (Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Menu)) Clouse();
	}
	public virtual void Open() {
		int b = PlayerPrefs.GetInt("sold_max");
		Text_kill_menu.text = string.Empty + main.kill_totall; 
		// With sold_max 2, labels 1 and 2 hide and tiles 4 and 5 are tinted, leaving tile 3 as the
		// next purchase.
		for (int i = 1; i < 6; i++) {
			if (b >= i) { text[i].SetActive(false); }
			if (b + 1 < i) { store[i].color = SoldColor; }
		}
		ShopPanel.SetActive(true);
	}
	public virtual void Clouse() {
		ShopPanel.SetActive(false);
	}
	public virtual void Buy(int id) {
		// Only the tier directly after the owned one can be bought, and only if affordable. Buying
		// it also untints the tile after it.
		if((id - 1 == main.sold_max)&&(cost[id] <= main.kill_totall)){
			main.sold_max = id;
			main.kill_totall -= cost[id];
			text[id].SetActive(false);
			PlayerPrefs.SetInt("Kill",main.kill_totall);
			Text_kill_menu.text = string.Empty + main.kill_totall; 
			PlayerPrefs.SetInt("sold_max",id);
			text[id].SetActive(false);
			store[id + 1].color = Color.white;
		}
	}
}
