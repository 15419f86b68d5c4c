/*
 * Draws a wireframe with a LineRenderer added at Start. Its eight points visit sphere1, sphere2,
 * sphere3, sphere1, vertex, sphere2, sphere3, vertex. That covers all six edges between the three
 * spheres and the vertex, drawing the sphere2–sphere3 edge twice. Each frame the spheres orbit the
 * vertex and all points are rewritten.
 */
using UnityEngine;

public class polyscript : MonoBehaviour {

    public Material mat;
    LineRenderer l1;
    public GameObject sphere1;
    public GameObject sphere2;
    public GameObject sphere3;
    public GameObject vertex;
	// Use this for initialization
	void Start () {

        l1 = gameObject.AddComponent<LineRenderer>();
        // Eight points give seven segments; the repeated points close the triangle and reach the
        // vertex.
        l1.SetVertexCount(8);
        l1.SetWidth(3f, 3f);
        l1.material = mat;
        l1.SetPosition(0, sphere1.transform.position);
        l1.SetPosition(1, sphere2.transform.position);
        l1.SetPosition(2, sphere3.transform.position);
        l1.SetPosition(3, sphere1.transform.position);

        l1.SetPosition(4, vertex.transform.position);
        l1.SetPosition(5, sphere2.transform.position);
        l1.SetPosition(6, sphere3.transform.position);
        l1.SetPosition(7, vertex.transform.position);
	}
	
	// Update is called once per frame
	void Update () {

        // Each sphere orbits the vertex about a different world axis at 10, 20 and 30 degrees per
        // second. RotateAround keeps each sphere's distance to the vertex unchanged.
        sphere1.transform.RotateAround(vertex.transform.position, Vector3.up, 10 * Time.deltaTime);
        sphere2.transform.RotateAround(vertex.transform.position, Vector3.right, 20 * Time.deltaTime);
        sphere3.transform.RotateAround(vertex.transform.position, Vector3.back, 30 * Time.deltaTime);
        // Line points do not follow the objects on their own, so every point is rewritten after
        // the spheres move. The vertex position is reread each frame too.
        l1.SetPosition(0, sphere1.transform.position);
        l1.SetPosition(1, sphere2.transform.position);
        l1.SetPosition(2, sphere3.transform.position);
        l1.SetPosition(3, sphere1.transform.position);

        l1.SetPosition(4, vertex.transform.position);
        l1.SetPosition(5, sphere2.transform.position);
        l1.SetPosition(6, sphere3.transform.position);
        l1.SetPosition(7, vertex.transform.position);
	}
}
