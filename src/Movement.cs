/*
 * Moves an enemy along a path from AI toward the End cell and damages the base when it arrives.
 * updatePath fetches the path and aims at its last entry; Update then walks the index down to 0
 * before calling BaseController.sub and destroying the enemy.
 */
using System.Collections.Generic;
using UnityEngine;

public class Movement : MonoBehaviour
{
    private GameObject target;
    private List<Vector2> path = new List<Vector2>();
    private int points;
    private Transform t;
    private Vector2 point;
    private SpriteRenderer sr;
    private Animator anim;
	public bool stanned = false;
	public bool isFly = false;

	public float moveSpeed;
    private float delta;

	public float startms;

	public int damage;

    void Start()
    {
        t = transform;
        sr = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
        // updatePath uses t and anim, so both must be cached first.
        updatePath();
        // A random offset from -1.1 to 1.1 is added to each target's x and y, spreading enemies
        // within a cell.
        delta = Random.Range(-1.1f, 1.1f);

		// Start runs after SpawnController has added its wave bonus, so startms holds the boosted
		// speed.
		startms = moveSpeed;

    }

    void Update()
    {


        if (path != null && !anim.GetBool("Death") && !stanned && path.Count != 0)
        {
            // Enemies lower on screen get a higher sorting order and draw on top.
            sr.sortingOrder = -(int)t.position.y;
            t.position = Vector2.MoveTowards(t.position, new Vector2(point.x * 4 + 2 + delta, point.y * 4 - 2 + delta), moveSpeed * Time.deltaTime*3);
            // Coming within 1 unit of the target counts as arrival.
            if (((Vector2)t.position - new Vector2(point.x * 4 + 2 + delta, point.y * 4 - 2 + delta)).sqrMagnitude < 1)
            {
                points--;

                if (points<0)
                {
                    BaseController.sub(damage);
                    PlayerPrefs.SetFloat("S5", PlayerPrefs.GetFloat("S5") + 1);
                    Destroy(this.gameObject);
                }

                    else
                {
                    point = path[points];
                    Vector2 dir = new Vector2(point.x * 4 + 2 + delta, point.y * 4 - 2 + delta) - (Vector2)t.position;
                    dir.Normalize();
                    anim.SetFloat("X", dir.x);
                    anim.SetFloat("Y", dir.y);
                }

            }
        }
    }

    public void updatePath()
    {
        if (target == null)
            target = GameObject.Find("End(Clone)");
        path = GetComponent<AI>().setDestination(t.position, target.transform.position);
        // The path is walked from its last element to its first.
        points = path.Count - 1;
        point = path[points];
        Vector2 dir = new Vector2(point.x * 4 + 2, point.y * 4 - 2) - (Vector2)t.position;
        dir.Normalize();
        anim.SetFloat("X", dir.x);
        anim.SetFloat("Y", dir.y);
    }
}
