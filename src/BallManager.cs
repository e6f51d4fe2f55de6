using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallManager : MonoBehaviour
{
    public GameObject ballPref;
    public int ballCount = 20;
    public bool isMoveAble;
    public List<GameObject> balls = new List<GameObject>();

    /// <summary>
    /// Road points between two balls of the chain, one ball's width.
    /// </summary>
    private const int ballSpacing = 75;
    /// <summary>
    /// Road points the chain moves each frame.
    /// </summary>
    private const int speed = 5;

    private Road road;
    private int headIndex;

    private void Awake()
    {
        road = GameObject.Find("Road").GetComponent<Road>();
    }

    private void Start()
    {
        StartCoroutine(FirstMove());
    }

    /// <summary>
    /// The level's intro: the road's tracking runs to its end, then the chain comes out of the
    /// road's start.
    /// </summary>
    public IEnumerator FirstMove()
    {
        yield return StartCoroutine(road.FirstTracking());

        headIndex = 0;
        for (int i = 0; i < ballCount; i++)
        {
            balls.Add(Instantiate(ballPref, road.tracks[0], ballPref.transform.rotation));
        }

        isMoveAble = true;
    }

    /// <summary>
    /// The first ball leads and each next one follows ballSpacing points behind; balls not yet out
    /// wait at the start, and the chain stops at the road's last point.
    /// </summary>
    private void Update()
    {
        if (!isMoveAble)
        {
            return;
        }

        headIndex = System.Math.Min(headIndex + speed, road.tracks.Count - 1);
        for (int i = 0; i < balls.Count; i++)
        {
            balls[i].transform.position = road.tracks[System.Math.Max(headIndex - i * ballSpacing, 0)];
        }
    }
}
