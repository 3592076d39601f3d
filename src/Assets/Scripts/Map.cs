/*
 * Rolls a mod from 0 to 2 for every map point at Start. A picked point then starts a battle: its
 * diff goes to control, its mod picks the unit prefab, and the map panel fb gives way to Battle.
 * Win swaps them back and marks now_point won.
 */
using System;
using UnityEngine;

public class Map : MonoBehaviour
{
    public Control control;
    public GameObject Battle;
    public GameObject fb;
    public Point now_point;
    public Point[] points;

    public void Start()
    {
        RandomPoint();
    }

    public void MapPoint(Point p)
    {
        control.Diff = p.diff;
        now_point = p;
        // Slot 3 gets a copy of another slot: mod 0 takes slot 1, mod 1 slot 2, mod 2 slot 0. Any
        // other mod leaves slot 3 as it was.
        if (p.mod == 0) control.Prefab_new[3] = control.Prefab_new[1];
        if (p.mod == 1) control.Prefab_new[3] = control.Prefab_new[2];
        if (p.mod == 2) control.Prefab_new[3] = control.Prefab_new[0];

        fb.active = false;
        Battle.active = true;
        control.BackSpriteRenderer.sprite =  control.BackSprite [UnityEngine.Random.Range (0, 3)];
        	StartCoroutine( control.NewStage() );	

    }

    public void Win()
    {
        Battle.active = false;
        fb.active = true;
        now_point.Win();
    }

    public void NewGame()
    {
    }

    public void RandomPoint()
    {
        for (var i = 0 ; i < points.Length ; ++i)
        {
            points[i].mod = UnityEngine.Random.Range(0, 3);
            points[i].Start();
        }
    }
}
