/*
 * Scrolls three rows of film strips across the title screen in an endless loop. Each row sits 320
 * units from the next, and over 5 s every row moves up by 320. The cycle then restarts from the
 * starting positions, so the motion appears continuous. The x positions of the left and right
 * columns are taken once from the centre row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TitleEfect : MonoBehaviour {//タイトルエフェクト用処理

    [SerializeField]
    GameObject[] FilmT;//左右端

    [SerializeField]
    GameObject[] FilmC;//左右中心

    [SerializeField]
    GameObject[] FilmB;//左右はじ

    Vector3[] pos=new Vector3[2];

	/// <summary>
	/// These are pairs of start and end y values: the top row goes from -640 to -320, the centre
	/// row from 0 to 320, and the bottom row from 640 to 960.
	/// </summary>
	int[] targetpos = new int[6] { -640, -320, 0, 320, 640, 960 };

	int[] targetcnt = new int[6] { 3,4,1,2,5,0 };

	// Use this for initialization
	public void Start () {
        // Index 0 and index 1 fix the x of the two columns for all three rows.
        pos[0] = FilmC[0].transform.localPosition;
        pos[1] = FilmC[1].transform.localPosition;
        StartCoroutine(Anime());
    }
	
	IEnumerator Anime () {
		for (int i = 0; i < targetcnt.Length;i++ ) {
			targetcnt [i]++;
			if (targetcnt [i] == targetcnt.Length) {
				targetcnt [i] = 0;
			}
		}
	
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        float interbal = 5f;

        while (diff <= interbal)
        {
            diff = Time.timeSinceLevelLoad - starttime;
			float top=Mathf.Lerp(targetpos[0],targetpos[1],diff / interbal);
			float center=Mathf.Lerp(targetpos[2],targetpos[3],diff / interbal);
			float bottom=Mathf.Lerp(targetpos[4],targetpos[5],diff / interbal);

			// z is forced to 0 for every strip.
			FilmT[0].transform.localPosition = new Vector3(pos[0].x,top,0);
			FilmT[1].transform.localPosition = new Vector3(pos[1].x,top,0);

			FilmC[0].transform.localPosition = new Vector3(pos[0].x,center,0);
			FilmC[1].transform.localPosition = new Vector3(pos[1].x,center,0);

			FilmB[0].transform.localPosition = new Vector3(pos[0].x,bottom,0);
			FilmB[1].transform.localPosition = new Vector3(pos[1].x,bottom,0);
            yield return null;
        }


        // Each cycle ends by starting a fresh coroutine, which snaps the rows back to their start
        // positions and repeats the motion with no end.
        StartCoroutine(Anime());
    }
}
