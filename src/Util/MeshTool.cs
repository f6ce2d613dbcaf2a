/*
 * Computes world-space boxes, clip planes and flat triangle lists from transforms and meshes, cuts
 * those lists by planes or by XZ line segments, and merges nearby vertices. The list functions
 * share one layout, three consecutive Vector3 entries per triangle, so GetPolys, the SplitPolygon
 * overloads, InOutPolygon and DeleteZeroPolys can feed into one another. GetVertexTriangleFromPoly
 * turns such a list into unshared vertices plus indices, which the list-based WeldVertexXZ then
 * merges in place. The Mesh overloads weld a whole mesh and return a new one. IntersectTriangle
 * supplies the point-in-triangle test used by the line-based cut.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Util
{
/// <summary>
/// Holds no state; every member is static and works only on its arguments.
/// </summary>
public class MeshTool
{
    /// <summary>
    /// Returns the world axis-aligned box around the object's local unit cube, whose corners sit at
    /// ±0.5 on each axis. The box starts with zero size at the transform's position, which is the
    /// cube's center, and grows to the eight transformed corners, so it stays tight under rotation.
    /// For example, a cube scaled 2 and turned 45° about Y spans about ±1.414 in X and Z and ±1 in
    /// Y around its position.
    /// </summary>
    public static Bounds GetDecalBounds(GameObject obj)
    {
        Bounds retbound = new Bounds(obj.transform.position,Vector3.zero);
        retbound.Encapsulate(obj.transform.TransformPoint(new Vector3(-0.5f,-0.5f,-0.5f)));
        retbound.Encapsulate(obj.transform.TransformPoint(new Vector3(-0.5f,-0.5f,0.5f)));
        retbound.Encapsulate(obj.transform.TransformPoint(new Vector3(0.5f,-0.5f,0.5f)));
        retbound.Encapsulate(obj.transform.TransformPoint(new Vector3(0.5f,-0.5f,-0.5f)));
        retbound.Encapsulate(obj.transform.TransformPoint(new Vector3(-0.5f,0.5f,-0.5f)));
        retbound.Encapsulate(obj.transform.TransformPoint(new Vector3(-0.5f,0.5f,0.5f)));
        retbound.Encapsulate(obj.transform.TransformPoint(new Vector3(0.5f,0.5f,0.5f)));
        retbound.Encapsulate(obj.transform.TransformPoint(new Vector3(0.5f,0.5f,-0.5f)));
        return retbound;
    }
    /// <summary>
    /// Returns six planes, one per face of the same unit cube, for the local faces x=-0.5, z=+0.5,
    /// x=+0.5, z=-0.5, y=-0.5 and y=+0.5 in that order. The corner order makes each normal point
    /// into the cube when the transform has no mirroring, so GetDistanceToPoint is positive inside,
    /// and SplitPolygon keeps that positive side. A negative scale on an odd number of axes flips
    /// every normal outward.
    /// </summary>
    public static List<Plane> GetDecalPlane(GameObject obj)
    {
        List<Plane> retlist = new List<Plane>();
        Vector3 p0 = obj.transform.TransformPoint(new Vector3(-0.5f,-0.5f,-0.5f));
        Vector3 p1 = obj.transform.TransformPoint(new Vector3(-0.5f,-0.5f,0.5f));
        Vector3 p2 = obj.transform.TransformPoint(new Vector3(0.5f,-0.5f,0.5f));
        Vector3 p3 = obj.transform.TransformPoint(new Vector3(0.5f,-0.5f,-0.5f));
        Vector3 p4 = obj.transform.TransformPoint(new Vector3(-0.5f,0.5f,-0.5f));
        Vector3 p5 = obj.transform.TransformPoint(new Vector3(-0.5f,0.5f,0.5f));
        Vector3 p6 = obj.transform.TransformPoint(new Vector3(0.5f,0.5f,0.5f));
        Vector3 p7 = obj.transform.TransformPoint(new Vector3(0.5f,0.5f,-0.5f));
        retlist.Add(new Plane(p0,p4,p1));
        retlist.Add(new Plane(p1,p5,p2));
        retlist.Add(new Plane(p2,p6,p3));
        retlist.Add(new Plane(p3,p7,p4));
        retlist.Add(new Plane(p0,p1,p2));
        retlist.Add(new Plane(p7,p6,p5));
        return retlist;
    }
    /// <summary>
    /// Transforms the eight corners of the mesh's local bounds with tr and returns the world
    /// axis-aligned box around them. The box starts at the first corner with zero size, so it holds
    /// only those corners. When tr rotates the mesh, it is usually larger than the mesh's true
    /// world extent.
    /// </summary>
    public static Bounds GetMeshBound(Mesh mesh,Transform tr)
    {
        Vector3 min = mesh.bounds.min;
        Vector3 max = mesh.bounds.max;
        Vector3 pa0 = tr.TransformPoint(min.x,min.y,min.z);
        Vector3 pa1 = tr.TransformPoint(min.x,min.y,max.z);
        Vector3 pa2 = tr.TransformPoint(min.x,max.y,min.z);
        Vector3 pa3 = tr.TransformPoint(min.x,max.y,max.z);
        Vector3 pa4 = tr.TransformPoint(max.x,min.y,min.z);
        Vector3 pa5 = tr.TransformPoint(max.x,min.y,max.z);
        Vector3 pa6 = tr.TransformPoint(max.x,max.y,min.z);
        Vector3 pa7 = tr.TransformPoint(max.x,max.y,max.z);
        Bounds retbound = new Bounds(pa0,Vector3.zero);
        retbound.Encapsulate(pa1);
        retbound.Encapsulate(pa2);
        retbound.Encapsulate(pa3);
        retbound.Encapsulate(pa4);
        retbound.Encapsulate(pa5);
        retbound.Encapsulate(pa6);
        retbound.Encapsulate(pa7);
        return retbound;
    }
    /// <summary>
    /// Expands the indexed mesh into a flat world-space triangle list, appending the three
    /// transformed vertices of each index triple in order. Shared vertices are therefore
    /// duplicated, and winding is kept. The result has exactly tris.Length entries.
    /// </summary>
    public static List<Vector3> GetPolys(Mesh mesh,Transform tr)
    {
        List<Vector3> retpolys = new List<Vector3>();
        Vector3[] verts = mesh.vertices;
        int[] tris = mesh.triangles;
        for(int i = 0;i < tris.Length/3;i++)
        {
            Vector3 p0 = tr.TransformPoint(verts[tris[i*3]]);
            Vector3 p1 = tr.TransformPoint(verts[tris[i*3+1]]);
            Vector3 p2 = tr.TransformPoint(verts[tris[i*3+2]]);
            retpolys.Add(p0);
            retpolys.Add(p1);
            retpolys.Add(p2);
        }
        return retpolys;
    }
    /// <summary>
    /// Converts a flat triangle list into indexed form with no sharing: vertices is a copy of polys
    /// and triangles is 0,1,2,…,n-1, so index i points at polys[i].
    /// </summary>
    public static void GetVertexTriangleFromPoly(List<Vector3> polys,out List<Vector3> vertices,out List<int> triangles)
    {
        vertices = new List<Vector3>();
        triangles = new List<int>();
        vertices.AddRange(polys);
        for(int i = 0;i < polys.Count;i++)
        {
            triangles.Add(i);
        }
    }

    /// <summary>
    /// Merges vertices whose X/Z positions lie within weldsize of each other, ignoring Y, and
    /// rewrites both lists. Each unassigned vertex starts a new group and claims every later
    /// unassigned vertex near it. Grouping compares against the group's first member and does not
    /// chain. New indices follow first appearance, and triangles keep their length and order.
    /// </summary>
    public static void WeldVertexXZ(ref List<Vector3> vertices, ref List<int> triangles, float weldsize)
    {
        int vertCount = vertices.Count;
        int triCount = triangles.Count;
        // vmap[i] is the new index of vertex i; -1 marks a vertex that no group has claimed yet.
        int[] vmap = new int[vertCount];
        for (int vertexIndex = 0; vertexIndex < vertCount; vertexIndex++)
        {
            vmap[vertexIndex] = -1;
        }
        int newCount = 0;
        // With weldsize 0.1 and vertices (0,0,0), (0.05,5,0), (1,0,0), vertex 0 opens group 0 and
        // claims vertex 1, whose XZ distance is 0.05 despite the Y gap of 5. Vertex 1 is then
        // skipped, and vertex 2 opens group 1.
        for (int vi = 0; vi < vertCount; vi++)
        {
            if (vmap[vi] != -1) continue;
            vmap[vi] = newCount;
            newCount++;
            for (int vi1 = vi + 1; vi1 < vertCount; vi1++)
            {
                if (vmap[vi1] != -1) continue;
                if (Vector2.Distance(new Vector2(vertices[vi].x,vertices[vi].z), new Vector2(vertices[vi1].x,vertices[vi1].z)) > weldsize) continue;
                vmap[vi1] = vmap[vi];
            }
        }

        Vector3[] refverts = new Vector3[newCount];
        int[] reftris = new int[triCount];

        // Every member of a group writes the same slot, so the kept position is the highest-index
        // member's; in the example above, group 0 ends at (0.05,5,0).
        for (int vIndex = 0; vIndex < vertCount; vIndex++)
        {
            int refIndex = vmap[vIndex];
            refverts[refIndex] = vertices[vIndex];
        }
        // Each index is redirected through vmap; a triangle whose corners fall into one group
        // becomes degenerate but is kept.
        for (int tIndex = 0; tIndex < triCount; tIndex++)
        {
            int refTIndex = vmap[triangles[tIndex]];
            reftris[tIndex] = refTIndex;
        }
        // Clearing and refilling keeps the caller's list objects, so other references to them see
        // the welded data.
        vertices.Clear();
        vertices.AddRange(refverts);
        triangles.Clear();
        triangles.AddRange(reftris);
    }
    /// <summary>
    /// Snaps each vertex to the first entry of points within weldsize in X/Z and copies that
    /// point's full position, Y included. Vertices with no such point stay as they are. The list is
    /// changed in place, and its count and order stay the same.
    /// </summary>
    public static void WeldVertexRepositionXZ(ref List<Vector3> vertices, List<Vector3> points, float weldsize)
    {
        for (int vIndex = 0; vIndex < vertices.Count; vIndex++)
        {
            for (int pIndex = 0; pIndex < points.Count; pIndex++)
            {
                if (Vector2.Distance(new Vector2(vertices[vIndex].x,vertices[vIndex].z),new Vector2(points[pIndex].x,points[pIndex].z)) > weldsize) continue;
                vertices[vIndex] = points[pIndex];
                break;
            }
        }
    }
    /// <summary>
    /// Runs the four-argument clip and drops its outside pieces; inpolys holds what lies on the
    /// positive side of every plane.
    /// </summary>
    public static void SplitPolygon(List<Vector3> polys,List<Plane> planes, out List<Vector3> inpolys)
    {
        List<Vector3> outpolys;
        SplitPolygon(polys,planes,out inpolys,out outpolys);
    }
    /// <summary>
    /// Clips a flat triangle list against each plane in turn, keeping the positive side. The
    /// surviving pieces of one plane are the input to the next. Pieces on the negative side go to
    /// outpolys at the plane that cuts them off, so each piece appears once. With GetDecalPlane's
    /// planes, inpolys becomes the part of the mesh inside the cube, and an empty plane list
    /// returns the input unchanged.
    /// </summary>
    public static void SplitPolygon(List<Vector3> polys,List<Plane> planes, out List<Vector3> inpolys,out List<Vector3> outpolys)
    {
        inpolys = new List<Vector3>(); //planesで囲んだ空間の内部の三角形を格納するリスト
        outpolys = new List<Vector3>(); //planesで囲んだ空間の外部の三角形を格納するリスト
        // tmppolys holds the current plane's input and tmp2polys collects its positive-side
        // output; after the last plane, tmp2polys is the inside result.
        List<Vector3> tmppolys = new List<Vector3>();
        List<Vector3> tmp2polys = new List<Vector3>();
        tmp2polys.AddRange(polys);
        //planesでmeshを分割していく
        foreach(Plane plane in planes)
        {
            tmppolys.Clear ();
            tmppolys.AddRange (tmp2polys);
            tmp2polys.Clear ();
            for(int i = 0;i < tmppolys.Count/3;i++)
            {
                Vector3 p0,p1,p2,v0,v1;

                p0 = tmppolys[i*3];
                p1 = tmppolys[i*3+1];
                p2 = tmppolys[i*3+2];
                float d0 = plane.GetDistanceToPoint(p0);
                float d1 = plane.GetDistanceToPoint(p1);
                float d2 = plane.GetDistanceToPoint(p2);
                // Zero distance counts on both sides, so a triangle lying in the plane stays in,
                // and one with a zero corner and the rest negative goes out.
                if(d0 >= 0 && d1 >= 0 && d2 >= 0)
                {
                    tmp2polys.Add(p0); 
                    tmp2polys.Add(p1); 
                    tmp2polys.Add(p2); 
                }
                else if(d0 <= 0 && d1 <= 0 && d2 <= 0)
                {
                    outpolys.Add(p0); 
                    outpolys.Add(p1); 
                    outpolys.Add(p2); 
                }
                else if(d1*d0 < 0 && d2*d0 < 0)
                {
                    float dis0,dis1;
                    v0 = (p1-p0).normalized;
                    v1 = (p2-p0).normalized;
                    Ray r0 = new Ray(p0,v0);
                    Ray r1 = new Ray(p0,v1);
                    plane.Raycast(r0,out dis0);
                    plane.Raycast(r1,out dis1);
                    Vector3 p01 = p0+v0*dis0;
                    Vector3 p11 = p0+v1*dis1;
                    // The lone corner's side gets one triangle and the other side gets the
                    // remaining quad as two triangles; all three keep the input's winding order.
                    if(d0 > 0)
                    {
                        tmp2polys.Add(p0); 
                        tmp2polys.Add(p01); 
                        tmp2polys.Add(p11); 
                        outpolys.Add(p1); 
                        outpolys.Add(p2); 
                        outpolys.Add(p01); 
                        outpolys.Add(p2); 
                        outpolys.Add(p11); 
                        outpolys.Add(p01); 
                    }
                    else
                    {
                        outpolys.Add(p0); 
                        outpolys.Add(p01); 
                        outpolys.Add(p11); 
                        tmp2polys.Add(p1); 
                        tmp2polys.Add(p2); 
                        tmp2polys.Add(p01); 
                        tmp2polys.Add(p2); 
                        tmp2polys.Add(p11); 
                        tmp2polys.Add(p01); 
                    }
                }
                else if(d0*d1 < 0 && d2*d1 < 0)
                {
                    float dis0,dis1;
                    v0 = (p0-p1).normalized;
                    v1 = (p2-p1).normalized;
                    Ray r0 = new Ray(p1,v0);
                    Ray r1 = new Ray(p1,v1);
                    plane.Raycast(r0,out dis0);
                    plane.Raycast(r1,out dis1);
                    Vector3 p01 = p1+v0*dis0;
                    Vector3 p11 = p1+v1*dis1;
                    if(d1 > 0)
                    {
                        tmp2polys.Add(p1); 
                        tmp2polys.Add(p11); 
                        tmp2polys.Add(p01); 
                        outpolys.Add(p2); 
                        outpolys.Add(p0); 
                        outpolys.Add(p11); 
                        outpolys.Add(p0); 
                        outpolys.Add(p01); 
                        outpolys.Add(p11); 
                    }
                    else
                    {
                        outpolys.Add(p1); 
                        outpolys.Add(p11); 
                        outpolys.Add(p01); 
                        tmp2polys.Add(p2); 
                        tmp2polys.Add(p0); 
                        tmp2polys.Add(p11); 
                        tmp2polys.Add(p0); 
                        tmp2polys.Add(p01); 
                        tmp2polys.Add(p11); 
                    }
                }
                else if(d0* d2 < 0 && d1 * d2 < 0)
                {
                    float dis0,dis1;
                    v0 = (p0-p2).normalized;
                    v1 = (p1-p2).normalized;
                    Ray r0 = new Ray(p2,v0);
                    Ray r1 = new Ray(p2,v1);
                    plane.Raycast(r0,out dis0);
                    plane.Raycast(r1,out dis1);
                    Vector3 p01 = p2+v0*dis0;
                    Vector3 p11 = p2+v1*dis1;
                    if(d2 > 0)
                    {
                        tmp2polys.Add(p2); 
                        tmp2polys.Add(p01); 
                        tmp2polys.Add(p11); 
                        outpolys.Add(p0); 
                        outpolys.Add(p1); 
                        outpolys.Add(p01); 
                        outpolys.Add(p1); 
                        outpolys.Add(p11); 
                        outpolys.Add(p01); 
                    }
                    else
                    {
                        outpolys.Add(p2); 
                        outpolys.Add(p01); 
                        outpolys.Add(p11); 
                        tmp2polys.Add(p0); 
                        tmp2polys.Add(p1); 
                        tmp2polys.Add(p01); 
                        tmp2polys.Add(p1); 
                        tmp2polys.Add(p11); 
                        tmp2polys.Add(p01); 
                    }
                }
            }
        }
        inpolys.AddRange(tmp2polys);
    }
    /*
     * planesを囲った空間を境に内と外でpolysから切り出したポリゴンをinpolysとoutpolysに格納して返す。
     * */
    public static void InOutPolygon(List<Vector3> polys,List<Plane> planes, out List<Vector3> inpolys,out List<Vector3> outpolys)
    {
        // Sorts whole triangles without cutting them. A triangle is inside only if none of its
        // corners lies more than 0.01 behind any plane; a single corner beyond that sends the
        // whole triangle out.
        inpolys = new List<Vector3>(); //planesで囲んだ空間の内部の三角形を格納するリスト
        outpolys = new List<Vector3>(); //planesで囲んだ空間の外部の三角形を格納するリスト
        for(int i = 0;i < polys.Count/3;i++)
        {
            Vector3 p0,p1,p2;

            p0 = polys[i*3];
            p1 = polys[i*3+1];
            p2 = polys[i*3+2];
            bool isin = true;
            for(int j = 0;j < planes.Count;j++)
            {
                float d0 = planes[j].GetDistanceToPoint(p0);
                float d1 = planes[j].GetDistanceToPoint(p1);
                float d2 = planes[j].GetDistanceToPoint(p2);
                // With the -0.01 tolerance, a corner at -0.005 passes, while one at -0.02 fails
                // and ends the plane loop early.
                if(d0 < -0.01f || d1 < -0.01f || d2 < -0.01f)
                {
                    isin = false;
                    break;
                }
            }
            if(isin) //内部に入っている
            {
                inpolys.Add(p0);
                inpolys.Add(p1);
                inpolys.Add(p2);
            }
            else //違う
            {
                outpolys.Add(p0);
                outpolys.Add(p1);
                outpolys.Add(p2);
            }
            
        }
    }
    /*
     * linesで囲んだ領域でpolysを切り取って返す
     * */
    public static void SplitPolygon(List<Vector3> polys,List<Vector3> lines, out List<Vector3> respolys)
    {
        // Subdivides each triangle along line segments given as consecutive (start, end) pairs,
        // working in the XZ plane. Every piece goes to respolys, so the output covers the same
        // surface with smaller triangles. For each triangle it first picks the segments whose X/Z
        // boxes overlap the triangle's. It then inserts segment start points that lie inside a
        // piece, and then cuts the pieces along each segment.
        respolys = new List<Vector3>();
        List<Vector3> tmppolys = new List<Vector3>();
        List<Vector3> tmp2polys = new List<Vector3>();
        List<Vector3> checklines = new List<Vector3>();
        for(int i = 0;i < polys.Count/3;i++)
        {
            Vector3 p0,p1,p2;

            p0 = polys[i*3];
            p1 = polys[i*3+1];
            p2 = polys[i*3+2];
            // Y is set to -1, 0 and 1 here and to -1 and 1 for each line box, so both boxes span
            // the same Y range and overlap depends only on X and Z.
            Bounds polybound = new Bounds(new Vector3(p0.x,-1,p0.z),Vector3.zero);
            polybound.Encapsulate(new Vector3(p1.x,0,p1.z));
            polybound.Encapsulate(new Vector3(p2.x,1,p2.z));
            tmp2polys.Clear();
            tmp2polys.Add(p0);
            tmp2polys.Add(p1);
            tmp2polys.Add(p2);
            checklines.Clear();
            for(int j = 0;j < lines.Count/2;j++)
            {
                Vector3 l0,l1;
                l0 = lines[j*2];
                l1 = lines[j*2+1];
                Bounds linebound = new Bounds(new Vector3(l0.x,-1,l0.z),Vector3.zero);
                linebound.Encapsulate(new Vector3(l1.x,1,l1.z));
                if(polybound.Intersects(linebound))
                {
                    checklines.Add(l0);
                    checklines.Add(l1);
                }
            }
            // First pass inserts only each segment's start point l0. A piece whose flattened
            // triangle holds fl0 strictly inside is fanned into three triangles around l0, using
            // l0's own height. A point on an edge or corner leaves the piece whole.
            for(int j = 0;j < checklines.Count / 2;j++)
            {
                Vector3 l0 = checklines[j*2];
                Vector3 fl0 = new Vector3(l0.x, 0, l0.z);
                tmppolys.Clear();
                tmppolys.AddRange(tmp2polys);
                tmp2polys.Clear();
                for(int k = 0;k < tmppolys.Count/3;k++) //線と面で交差しているか
                {
                    Vector3 poly0,poly1,poly2;
                    poly0 = tmppolys[k*3];
                    poly1 = tmppolys[k*3+1];
                    poly2 = tmppolys[k*3+2];

                    IntersectTriangle tri = new IntersectTriangle(
                            new Vector3(poly0.x,0,poly0.z),new Vector3(poly1.x,0,poly1.z),new Vector3(poly2.x,0,poly2.z));
                    // A flattened triangle of zero area makes GetUV divide by zero, and the
                    // infinite or NaN results fail every comparison, so such a piece is never
                    // fanned.
                    Vector2 lineuv = tri.GetUV(fl0);
                    bool isin = (lineuv.x > 0 && lineuv.x < 1 &&
                            lineuv.y > 0 && lineuv.y < 1 && lineuv.x + lineuv.y < 1);
                    if(isin)
                    {
                        tmp2polys.Add(poly0);
                        tmp2polys.Add(poly1);
                        tmp2polys.Add(l0);
                        tmp2polys.Add(poly1);
                        tmp2polys.Add(poly2);
                        tmp2polys.Add(l0);
                        tmp2polys.Add(poly2);
                        tmp2polys.Add(poly0);
                        tmp2polys.Add(l0);
                    }
                    else
                    {
                        tmp2polys.Add(poly0);
                        tmp2polys.Add(poly1);
                        tmp2polys.Add(poly2);
                    }
                }
            }
            // Second pass cuts every current piece along the vertical plane through each segment's
            // flattened ends. A piece is cut only when one corner is strictly on one side and the
            // other two are strictly on the other. Both crossings must also fall within the
            // segment's length, with 0.01 of slack at each end; otherwise the piece is kept as it
            // is.
            for(int j = 0;j < checklines.Count / 2; j++) //メッシュを分割していく
            {
                Vector3 l0 = checklines[j*2];
                Vector3 l1 = checklines[j*2+1];
                Vector3 fl0 = new Vector3(l0.x, 0, l0.z);
                Vector3 fl1 = new Vector3(l1.x, 0, l1.z);
                // The plane contains the vertical, so distances to it do not depend on Y, and
                // flattened corners give the same signs as the real ones.
                Plane cutplane = new Plane(fl0,fl0+Vector3.up,fl1);
                // cutray0 runs along the real segment and cutray1 along its flattened copy; each
                // crossing is found on the flat ray and then mapped to the real one, so new points
                // take their height from the segment.
                Ray cutray0 = new Ray(l0,(l1-l0).normalized);
                Ray cutray1 = new Ray(fl0, (fl1 - fl0).normalized);
                float cutwidth = (l1-l0).magnitude;
                float cutwidth2 = (fl1-fl0).magnitude;
                tmppolys.Clear();
                tmppolys.AddRange(tmp2polys);
                tmp2polys.Clear();
                for(int k = 0;k < tmppolys.Count/3;k++) //線と面で交差しているか
                {
                    Vector3 poly0,poly1,poly2,flpoly0,flpoly1,flpoly2;
                    poly0 = tmppolys[k*3];
                    poly1 = tmppolys[k*3+1];
                    poly2 = tmppolys[k*3+2];

                    flpoly0 = new Vector3(poly0.x, 0, poly0.z);
                    flpoly1 = new Vector3(poly1.x, 0, poly1.z);
                    flpoly2 = new Vector3(poly2.x, 0, poly2.z);
                    // These are vertical planes through each flattened edge: pl0 for edge 0-1, pl1
                    // for 1-2 and pl2 for 2-0. Raycasting the flat ray against them gives the flat
                    // distance to that edge's crossing.
                    Plane pl0 = new Plane(flpoly0, flpoly0 + Vector3.up, flpoly1);
                    Plane pl1 = new Plane(flpoly1, flpoly1 + Vector3.up, flpoly2);
                    Plane pl2 = new Plane(flpoly2, flpoly2 + Vector3.up, flpoly0);
                    float dis0 = cutplane.GetDistanceToPoint(flpoly0);
                    float dis1 = cutplane.GetDistanceToPoint(flpoly1);
                    float dis2 = cutplane.GetDistanceToPoint(flpoly2);
                    float dismin = -0.01f,dismax = cutwidth + 0.01f;
                    // Corner 0 is alone on its side of the cut line. Edges 0-1 (plane pl0) and 2-0
                    // (plane pl2) are the crossed edges.
                    if(dis0*dis1 < 0&&
                            dis0*dis2 < 0)
                    {
                        float disp0,disp1;
                        pl0.Raycast(cutray1,out disp0);
                        pl2.Raycast(cutray1,out disp1);
                        // Scaling by cutwidth/cutwidth2 turns a flat distance into a distance
                        // along the real segment. For l0=(0,0,0) and l1=(4,3,0), cutwidth=5 and
                        // cutwidth2=4, so a flat crossing at 2 becomes 2.5.
                        // cutray0.GetPoint(2.5)=(2,1.5,0) has the flat crossing's X and Z and the
                        // height halfway along the segment.
                        disp0 = disp0 *cutwidth/ cutwidth2;
                        disp1 = disp1 * cutwidth/ cutwidth2;
                        // Both crossings must lie on the segment, so a segment that ends inside
                        // the piece leaves it uncut.
                        if(disp0 > dismin && disp0 < dismax &&
                            disp1 > dismin && disp1 < dismax)
                        {
                            // cutp0 is on edge 0-1 and cutp1 on edge 2-0; corner 0 gets one
                            // triangle and the opposite quad two, all in the input's winding.
                            Vector3 cutp0 = cutray0.GetPoint(disp0);
                            Vector3 cutp1 = cutray0.GetPoint(disp1);
                            tmp2polys.Add(poly0);
                            tmp2polys.Add(cutp0);
                            tmp2polys.Add(cutp1);
                            tmp2polys.Add(poly1);
                            tmp2polys.Add(poly2);
                            tmp2polys.Add(cutp0);
                            tmp2polys.Add(poly2);
                            tmp2polys.Add(cutp1);
                            tmp2polys.Add(cutp0);
                        }
                        else
                        {
                            tmp2polys.Add(poly0);
                            tmp2polys.Add(poly1);
                            tmp2polys.Add(poly2);
                        }
                    }
                    else if(dis1*dis0 < 0&&dis1*dis2 < 0)
                    {
                        float disp0,disp1;
                        pl0.Raycast(cutray1,out disp0);
                        pl1.Raycast(cutray1,out disp1);
                        disp0 = disp0 *cutwidth/ cutwidth2;
                        disp1 = disp1 * cutwidth/ cutwidth2;
                        if(disp0 > dismin && disp0 < dismax &&
                            disp1 > dismin && disp1 < dismax)
                        {
                            Vector3 cutp0 = cutray0.GetPoint(disp0);
                            Vector3 cutp1 = cutray0.GetPoint(disp1);
                            tmp2polys.Add(poly1);
                            tmp2polys.Add(cutp1);
                            tmp2polys.Add(cutp0);
                            tmp2polys.Add(poly2);
                            tmp2polys.Add(poly0);
                            tmp2polys.Add(cutp1);
                            tmp2polys.Add(poly0);
                            tmp2polys.Add(cutp0);
                            tmp2polys.Add(cutp1);
                        }
                        else
                        {
                            tmp2polys.Add(poly0);
                            tmp2polys.Add(poly1);
                            tmp2polys.Add(poly2);
                        }
                    }
                    else if(dis2*dis0 < 0&&dis2*dis1 < 0)
                    {
                        float disp0,disp1;
                        pl1.Raycast(cutray1,out disp0);
                        pl2.Raycast(cutray1,out disp1);
                        disp0 = disp0 * cutwidth/ cutwidth2;
                        disp1 = disp1 *cutwidth/ cutwidth2;
                        if(disp0 > dismin && disp0 < dismax &&
                            disp1 > dismin && disp1 < dismax)
                        {
                            Vector3 cutp0 = cutray0.GetPoint(disp0);
                            Vector3 cutp1 = cutray0.GetPoint(disp1);
                            tmp2polys.Add(poly2);
                            tmp2polys.Add(cutp1);
                            tmp2polys.Add(cutp0);
                            tmp2polys.Add(poly0);
                            tmp2polys.Add(poly1);
                            tmp2polys.Add(cutp1);
                            tmp2polys.Add(poly1);
                            tmp2polys.Add(cutp0);
                            tmp2polys.Add(cutp1);
                        }
                        else
                        {
                            tmp2polys.Add(poly0);
                            tmp2polys.Add(poly1);
                            tmp2polys.Add(poly2);
                        }
                    }
                    else
                    {
                        tmp2polys.Add(poly0);
                        tmp2polys.Add(poly1);
                        tmp2polys.Add(poly2);
                    }
                }
                // Slivers left when a cut passes near a corner are dropped after each segment, so
                // the next segment works on the filtered pieces.
                tmp2polys = DeleteZeroPolys(tmp2polys);
            }
            respolys.AddRange(tmp2polys);
        }
    }
    /// <summary>
    /// Drops every triangle with any edge shorter than 0.01 in 3D and keeps the rest in order. For
    /// example, corners (0,0,0), (0.005,0,0), (1,0,0) are dropped because their first edge is 0.005
    /// long. A trailing partial triple is ignored.
    /// </summary>
    public static List<Vector3> DeleteZeroPolys(List<Vector3> polys)
    {
        List<Vector3> retpolys = new List<Vector3>();
        for(int i = 0;i < polys.Count / 3;i++)
        {
            Vector3 poly0,poly1,poly2;
            poly0 = polys[i*3];
            poly1 = polys[i*3+1];
            poly2 = polys[i*3+2];

            if(Vector3.Distance(poly0,poly1) < 0.01f)
            {
                continue;
            }
            if(Vector3.Distance(poly1,poly2) < 0.01f)
            {
                continue;
            }
            if(Vector3.Distance(poly2,poly0) < 0.01f)
            {
                continue;
            }
            retpolys.Add(poly0);
            retpolys.Add(poly1);
            retpolys.Add(poly2);
        }
        return retpolys;
    }

    /// <summary>
    /// Returns a new Mesh in which vertices within weldsize in 3D are merged; when checkuv is set,
    /// their UVs must also lie within weldsize. Grouping works as in the list-based WeldVertexXZ:
    /// each unclaimed vertex claims later unclaimed ones close to it. Normals, the first UV set and
    /// colors are carried over only when the source array has one entry per vertex, and no other
    /// mesh data is copied.
    /// </summary>
    public static Mesh WeldVertex(Mesh mesh,float weldsize,bool checkuv)
    {
        Vector3[] oldVertices = mesh.vertices;
        Vector3[] oldNormales = mesh.normals;
        Vector2[] oldUVs = mesh.uv;
        Color[] oldColors = mesh.colors;
        int[] oldTriangles = mesh.triangles;
        int verticesLength = oldVertices.Length;
        int trianglesLength = oldTriangles.Length;
        int[] newVerticesIndexMap = new int[verticesLength];
        for (int vertexIndex = 0; vertexIndex < verticesLength; vertexIndex++)
        {
            newVerticesIndexMap[vertexIndex] = -1;
        }

        int newVerticesCount = 0;
        for (int vertexIndex = 0; vertexIndex < verticesLength; vertexIndex++)
        {
            if (newVerticesIndexMap[vertexIndex] != -1) continue;
            //indexの設定
            newVerticesIndexMap[vertexIndex] = newVerticesCount;
            newVerticesCount++;
            for (int vertexIndex2 = vertexIndex + 1; vertexIndex2 < newVerticesIndexMap.Length; vertexIndex2++)
            {
                if (newVerticesIndexMap[vertexIndex2] != -1) continue;
                if (Vector3.Distance(oldVertices[vertexIndex], oldVertices[vertexIndex2]) > weldsize) continue;
                if (checkuv)
                {
                    // The UVs widen to Vector3 with Z set to 0, so this is their 2D distance,
                    // checked against the same weldsize as positions.
                    if (Vector3.Distance(oldUVs[vertexIndex], oldUVs[vertexIndex2]) > weldsize) continue;
                }
                newVerticesIndexMap[vertexIndex2] = newVerticesIndexMap[vertexIndex];
            }
        }

        Vector3[] newVertices = new Vector3[newVerticesCount];
        Vector3[] newNormales = new Vector3[newVerticesCount];
        Vector2[] newUVs = new Vector2[newVerticesCount];
        Color[] newColors = new Color[newVerticesCount];
        int[] newTriangles = new int[trianglesLength];

        // Every member of a group writes the same slot, so each attribute of a merged vertex comes
        // from its highest-index member.
        for (int vertexIndex = 0; vertexIndex < verticesLength; vertexIndex++)
        {
            int newVertexIndex = newVerticesIndexMap[vertexIndex];
            newVertices[newVertexIndex] = oldVertices[vertexIndex];
            if(oldNormales.Length == verticesLength)
            {
                newNormales[newVertexIndex] = oldNormales[vertexIndex];
            }
            if(oldUVs.Length == verticesLength)
            {
                newUVs[newVertexIndex] = oldUVs[vertexIndex];
            }
            if(oldColors.Length == verticesLength)
            {
                newColors[newVertexIndex] = oldColors[vertexIndex];
            }
        }
        for (int triangleIndex = 0; triangleIndex < trianglesLength; triangleIndex++)
        {
            int newTriangleIndex = newVerticesIndexMap[oldTriangles[triangleIndex]];
            newTriangles[triangleIndex] = newTriangleIndex;
        }

        // Vertices are assigned before normals, UVs, colors and triangles because Unity checks
        // those arrays and indices against the current vertex count.
        Mesh retmesh = new Mesh();
        retmesh.name = mesh.name;
        retmesh.vertices = newVertices;
        if(oldNormales.Length == verticesLength)
        {
            retmesh.normals = newNormales;
        }
        if(oldUVs.Length == verticesLength)
        {
            retmesh.uv = newUVs;
        }
        if(oldColors.Length == verticesLength)
        {
            retmesh.colors = newColors;
        }
        retmesh.triangles = newTriangles;
        return retmesh;
    }
    /// <summary>
    /// Same as WeldVertex without the UV check, but distance is measured in X and Z only, so
    /// vertices stacked at different heights merge; the position, normal, UV and color kept are
    /// those of each group's highest-index member.
    /// </summary>
    public static Mesh WeldVertexXZ(Mesh mesh,float weldsize)
    {
        Vector3[] oldVertices = mesh.vertices;
        Vector3[] oldNormales = mesh.normals;
        Vector2[] oldUVs = mesh.uv;
        Color[] oldColors = mesh.colors;
        int[] oldTriangles = mesh.triangles;
        int verticesLength = oldVertices.Length;
        int trianglesLength = oldTriangles.Length;
        int[] newVerticesIndexMap = new int[verticesLength];
        for (int vertexIndex = 0; vertexIndex < verticesLength; vertexIndex++)
        {
            newVerticesIndexMap[vertexIndex] = -1;
        }

        int newVerticesCount = 0;
        for (int vertexIndex = 0; vertexIndex < verticesLength; vertexIndex++)
        {
            if (newVerticesIndexMap[vertexIndex] != -1) continue;
            //indexの設定
            newVerticesIndexMap[vertexIndex] = newVerticesCount;
            newVerticesCount++;
            for (int vertexIndex2 = vertexIndex + 1; vertexIndex2 < verticesLength; vertexIndex2++)
            {
                if (newVerticesIndexMap[vertexIndex2] != -1) continue;
                if (Vector2.Distance(new Vector2(oldVertices[vertexIndex].x,oldVertices[vertexIndex].z), new Vector2(oldVertices[vertexIndex2].x,oldVertices[vertexIndex2].z)) > weldsize) continue;
                newVerticesIndexMap[vertexIndex2] = newVerticesIndexMap[vertexIndex];
            }
        }

        Vector3[] newVertices = new Vector3[newVerticesCount];
        Vector3[] newNormales = new Vector3[newVerticesCount];
        Vector2[] newUVs = new Vector2[newVerticesCount];
        Color[] newColors = new Color[newVerticesCount];
        int[] newTriangles = new int[trianglesLength];

        for (int vertexIndex = 0; vertexIndex < verticesLength; vertexIndex++)
        {
            int newVertexIndex = newVerticesIndexMap[vertexIndex];
            newVertices[newVertexIndex] = oldVertices[vertexIndex];
            if(oldNormales.Length == verticesLength)
            {
                newNormales[newVertexIndex] = oldNormales[vertexIndex];
            }
            if(oldUVs.Length == verticesLength)
            {
                newUVs[newVertexIndex] = oldUVs[vertexIndex];
            }
            if(oldColors.Length == verticesLength)
            {
                newColors[newVertexIndex] = oldColors[vertexIndex];
            }
        }
        for (int triangleIndex = 0; triangleIndex < trianglesLength; triangleIndex++)
        {
            int newTriangleIndex = newVerticesIndexMap[oldTriangles[triangleIndex]];
            newTriangles[triangleIndex] = newTriangleIndex;
        }

        Mesh retmesh = new Mesh();
        retmesh.name = mesh.name;
        retmesh.vertices = newVertices;
        if(oldNormales.Length == verticesLength)
        {
            retmesh.normals = newNormales;
        }
        if(oldUVs.Length == verticesLength)
        {
            retmesh.uv = newUVs;
        }
        if(oldColors.Length == verticesLength)
        {
            retmesh.colors = newColors;
        }
        retmesh.triangles = newTriangles;
        return retmesh;
    }
}
/// <summary>
/// Precomputes dot products for one triangle so that GetUV can find barycentric weights for many
/// points; MeshTool builds one per flattened piece.
/// </summary>
public class IntersectTriangle
{
    Vector3 p0;
    Vector3 p1;
    Vector3 p2;
    /// <summary>
    /// Edge vectors from p0 to p1 and from p0 to p2.
    /// </summary>
    Vector3 v0;
    Vector3 v1;
    /// <summary>
    /// Dot products of the edge vectors; d is uv²−uu·vv, the negated squared parallelogram area,
    /// which is zero for a degenerate triangle and negative otherwise.
    /// </summary>
    float uv;
    float uu;
    float vv;
    float d;
    public IntersectTriangle(Vector3 pos0,Vector3 pos1,Vector3 pos2)
    {
        p0 = pos0;
        p1 = pos1;
        p2 = pos2;
        v0 = p1 - p0;
        v1 = p2 - p0;
        uv = Vector3.Dot(v0, v1);
        uu = Vector3.Dot(v0, v0);
        vv = Vector3.Dot(v1, v1);
        d = (uv) * (uv) - (uu) * (vv);
    }
    /// <summary>
    /// Solves p−p0 = x·v0 + y·v1 for the point's projection onto the triangle's plane and returns
    /// (x, y); the point is inside when both are positive and their sum is below 1. For p0=(0,0,0),
    /// p1=(1,0,0), p2=(0,0,1) and p=(0.25,0,0.5): uu=vv=1, uv=0, d=−1, w=0.25 and v=0.5, giving
    /// (0.25,0.5).
    /// </summary>
    public Vector2 GetUV(Vector3 p)
    {
        Vector3 v2 = p - p0;
        float w = Vector3.Dot(v2, v0);
        float v = Vector3.Dot(v2, v1);
        // rv is the weight along v0, toward p1, and ru the weight along v1, toward p2, both found
        // by Cramer's rule on the 2×2 system of dot products.
        float rv = (uv * v - vv * w) / d;
        float ru = (uv * w - uu * v) / d;
        return new Vector2(rv,ru);
    }
}
}
