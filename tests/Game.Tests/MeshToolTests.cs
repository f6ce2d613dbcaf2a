/*
 * Checks MeshTool's geometry on triangle soups, which are flat lists where every three points form
 * one triangle. Covers decal box bounds and planes, cutting triangles by planes and by lines,
 * dropping degenerate triangles, welding vertices in 3D or only in XZ, and barycentric UV in
 * IntersectTriangle. Area and Flat let results be compared by total area and facing instead of
 * exact vertex order.
 */
using UnityEngine;
using Util;

public class MeshToolTests
{
    /// <summary>
    /// Sums each triangle's area as half the length of the cross product of its two edges;
    /// polys.Count must be a multiple of 3.
    /// </summary>
    static float Area(List<Vector3> polys)
    {
        float area = 0;
        for (int i = 0; i < polys.Count; i += 3)
            area += Vector3.Cross(polys[i + 1] - polys[i], polys[i + 2] - polys[i]).magnitude / 2;
        return area;
    }

    static List<Vector3> Flat(List<Vector3> polys)
    {
        return polys.Select((v) => new Vector3(v.x, 0, v.z)).ToList();
    }

    // 한 변이 2 인 사각형 두 삼각형 (정점 6개, 위치는 4개)
    static Mesh Quad()
    {
        Mesh mesh = new Mesh();
        mesh.vertices = new[] { new Vector3(-1, 0, -1), new Vector3(-1, 0, 1), new Vector3(1, 0, 1), new Vector3(-1, 0, -1), new Vector3(1, 0, 1), new Vector3(1, 0, -1) };
        mesh.triangles = new[] { 0, 1, 2, 3, 4, 5 };
        return mesh;
    }

    [Fact]
    public void DecalBoxCutsTheMeshUnderIt()
    {
        UnityEngine.Engine.Clear();
        GameObject decal = new GameObject("Decal");
        decal.transform.position = new Vector3(1, 0, 1);
        decal.transform.rotation = Quaternion.Euler(0, 45, 0);
        decal.transform.localScale = new Vector3(2, 2, 2);
        GameObject ground = new GameObject("Ground");
        ground.transform.position = new Vector3(1, 0, 1);
        ground.transform.localScale = new Vector3(3, 1, 3);

        // Turning a box of half-size 1 in x and z by 45° gives axis-aligned extents of √2 in both;
        // y stays 1.
        Bounds bounds = MeshTool.GetDecalBounds(decal);
        Assert.True(bounds.center == new Vector3(1, 0, 1));
        Assert.True(bounds.extents == new Vector3(MathF.Sqrt(2), 1, MathF.Sqrt(2)));
        List<Plane> planes = MeshTool.GetDecalPlane(decal);
        // Plane normals face inward: the decal's centre is on the positive side of every plane,
        // and a point 1.5 above it, over the top face at y 1, is outside just one.
        Assert.All(planes, (p) => Assert.True(p.GetDistanceToPoint(decal.transform.position) > 0));
        Assert.Single(planes, (p) => p.GetDistanceToPoint(new Vector3(1, 1.5f, 1)) < 0);

        // Ground scale 3 turns the quad's -1..1 into -3..3, and position 1 shifts that to -2..4,
        // so the area is 6 × 6 = 36.
        Bounds meshBounds = MeshTool.GetMeshBound(Quad(), ground.transform);
        Assert.True(meshBounds.min == new Vector3(-2, 0, -2) && meshBounds.max == new Vector3(4, 0, 4));
        List<Vector3> polys = MeshTool.GetPolys(Quad(), ground.transform);
        Assert.Equal(6, polys.Count);
        Assert.Equal(36, Area(polys), 3);

        // 상자 안은 돌려진 2x2 사각형
        MeshTool.SplitPolygon(polys, planes, out List<Vector3> inside, out List<Vector3> outside);
        // The cut keeps 4 inside, the rotated 2 × 2 square, and 32 = 36 - 4 outside.
        Assert.Equal(4, Area(inside), 3);
        Assert.Equal(32, Area(outside), 3);
        MeshTool.SplitPolygon(polys, planes, out List<Vector3> inOnly);
        Assert.Equal(inside, inOnly);
        // InOutPolygon sorts whole triangles without cutting them; each ground triangle is partly
        // outside, so all of them go out.
        MeshTool.InOutPolygon(inside, planes, out List<Vector3> isIn, out List<Vector3> isOut);
        Assert.Equal(inside.Count, isIn.Count);
        Assert.Empty(isOut);
        MeshTool.InOutPolygon(polys, planes, out isIn, out isOut);
        Assert.Empty(isIn);
        Assert.Equal(polys, isOut);
        // 꼭짓점 하나라도 0.01 넘게 밖이면 밖
        Vector3[] tri = { new Vector3(1, 0, 1), new Vector3(1.2f, 0, 1), new Vector3(1, 1.005f, 1) };
        // The box top is at y 1, so a vertex at 1.005 is within 0.01 and counts as in, while one
        // at 1.02 is out; each rotation of the vertex order gives the same result.
        for (int r = 0; r < 3; r++)
        {
            List<Vector3> one = new List<Vector3> { tri[r], tri[(r + 1) % 3], tri[(r + 2) % 3] };
            MeshTool.InOutPolygon(one, planes, out isIn, out isOut);
            Assert.Equal(one, isIn);
            one[2] = new Vector3(1, 1.02f, 1);
            MeshTool.InOutPolygon(one, planes, out isIn, out isOut);
            Assert.Equal(one, isOut);
        }
    }

    [Fact]
    public void PlaneSplitsEachTriangleCase()
    {
        // The triangle has area 2; side -1 mirrors x, which swaps which part is alone.
        Plane plane = new Plane(Vector3.zero, Vector3.up, Vector3.forward);  // 법선 +x
        Vector3[] tri = { new Vector3(1, 0, 0), new Vector3(-1, 0, 0), new Vector3(-1, 0, 2) };
        foreach (float side in new[] { 1f, -1f })
        {
            for (int r = 0; r < 3; r++)
            {
                // 꼭짓점 r 번째가 혼자 안(side 1) 또는 밖(side -1)
                List<Vector3> polys = new List<Vector3>();
                // Rotating the order by r puts the lone vertex in each of the three slots.
                for (int i = 0; i < 3; i++)
                    polys.Add(Vector3.Scale(tri[(i + 3 - r) % 3], new Vector3(side, 1, 1)));
                Vector3 facing = Vector3.Cross(polys[1] - polys[0], polys[2] - polys[0]);

                // For side 1, the x ≥ 0 part is the triangle (1,0,0), (0,0,0), (0,0,1) with area
                // 0.5, leaving 1.5 outside; when mirrored, the amounts swap.
                MeshTool.SplitPolygon(polys, new List<Plane> { plane }, out List<Vector3> inside, out List<Vector3> outside);
                Assert.Equal(side > 0 ? 0.5f : 1.5f, Area(inside), 4);
                Assert.Equal(side > 0 ? 1.5f : 0.5f, Area(outside), 4);
                Assert.All(inside, (v) => Assert.True(v.x >= -1e-5f));
                Assert.All(outside, (v) => Assert.True(v.x <= 1e-5f));
                List<Vector3> all = inside.Concat(outside).ToList();
                // Every output triangle must face the same way as the input triangle.
                for (int i = 0; i < all.Count; i += 3)
                    Assert.True(Vector3.Dot(Vector3.Cross(all[i + 1] - all[i], all[i + 2] - all[i]), facing) > 0);
            }
        }

        // 모두 안 (평면 위 꼭짓점도 안), 모두 밖
        List<Vector3> whole = new List<Vector3> { Vector3.zero, new Vector3(1, 0, 0), new Vector3(1, 0, 1) };
        // The vertex at the origin lies on the plane and still counts as inside.
        MeshTool.SplitPolygon(whole, new List<Plane> { plane }, out List<Vector3> wholeIn, out List<Vector3> wholeOut);
        Assert.Equal(whole, wholeIn);
        Assert.Empty(wholeOut);
        whole = whole.Select((v) => v - new Vector3(2, 0, 0)).ToList();
        MeshTool.SplitPolygon(whole, new List<Plane> { plane }, out wholeIn, out wholeOut);
        Assert.Empty(wholeIn);
        Assert.Equal(whole, wholeOut);
    }

    [Fact]
    public void LinesSplitTrianglesOnTheGround()
    {
        // A right triangle with legs of 4, so its area is 8.
        Vector3[] tri = { Vector3.zero, new Vector3(0, 0, 4), new Vector3(4, 0, 0) };
        for (int r = 0; r < 3; r++)
        {
            List<Vector3> polys = new List<Vector3> { tri[r], tri[(r + 1) % 3], tri[(r + 2) % 3] };
            // z = 1 을 지나는 비탈진 선: 자른 점의 높이는 선을 따른다
            MeshTool.SplitPolygon(polys, new List<Vector3> { new Vector3(-1, 0, 1), new Vector3(5, 6, 1) }, out List<Vector3> cut);
            // At z 1 the line's height is y = x + 1. It crosses edge x = 0 at height 1 and edge x
            // + z = 4 at x 3, height 4, splitting the triangle into three with the same flat area
            // of 8.
            Assert.Equal(9, cut.Count);
            Assert.Equal(8, Area(Flat(cut)), 3);
            Assert.Contains(cut, (v) => v == new Vector3(0, 1, 1));
            Assert.Contains(cut, (v) => v == new Vector3(3, 4, 1));
            List<Vector3> flat = Flat(cut);
            for (int i = 0; i < 9; i += 3)
            {
                // Each piece lies wholly on one side of z 1 and keeps the input's facing.
                Assert.True(cut.Skip(i).Take(3).All((v) => v.z <= 1.0001f) || cut.Skip(i).Take(3).All((v) => v.z >= 0.9999f));
                Assert.True(Vector3.Cross(flat[i + 1] - flat[i], flat[i + 2] - flat[i]).y * Vector3.Cross(polys[1] - polys[0], polys[2] - polys[0]).y > 0);
            }
        }

        List<Vector3> one = tri.ToList();
        // 선분이 삼각형 변까지 닿지 않으면 그대로
        MeshTool.SplitPolygon(one, new List<Vector3> { new Vector3(3, 0, 3), new Vector3(5, 0, 3) }, out List<Vector3> kept);
        Assert.Equal(one, kept);
        // 삼각형 안에서 시작하는 선은 시작점으로 셋으로 나눈다
        Vector3 start = new Vector3(1, 0, 1);
        // The line leaves through edge z = 0 at (1,0,0); the three triangles all share the start
        // point and keep the area of 8.
        MeshTool.SplitPolygon(one, new List<Vector3> { start, new Vector3(1, 0, -1) }, out List<Vector3> fan);
        Assert.Equal(9, fan.Count);
        Assert.Equal(3, fan.Count((v) => v == start));
        Assert.Equal(8, Area(fan), 3);

        // 두 꼭짓점이 0.01 보다 가까운 삼각형만 버린다
        Vector3 a = Vector3.zero, b = new Vector3(1, 0, 0), c = new Vector3(0, 0, 1), near = new Vector3(0.005f, 0, 0);
        // Of the five triangles, (a, near, c), (a, b, b + near) and (c, b, c + near) each have two
        // vertices 0.005 apart and are dropped; (a, b, 2b) has zero area but distinct vertices, so
        // it stays.
        List<Vector3> zero = MeshTool.DeleteZeroPolys(new List<Vector3> { a, b, c, a, near, c, a, b, b + near, c, b, c + near, a, b, b * 2 });
        Assert.Equal(new List<Vector3> { a, b, c, a, b, b * 2 }, zero);
    }

    [Fact]
    public void WeldingMergesNearVertices()
    {
        MeshTool.GetVertexTriangleFromPoly(new List<Vector3> { Vector3.zero, Vector3.up, Vector3.right }, out List<Vector3> vertices, out List<int> triangles);
        Assert.Equal(new[] { 0, 1, 2 }, triangles);

        // 첫 정점에서 잰 거리로 묶고 (높이는 보지 않는다) 묶음의 마지막 정점 위치가 남는다
        vertices = new List<Vector3> { Vector3.zero, new Vector3(1, 0, 0), new Vector3(0, 5, 0.05f), new Vector3(0.15f, 0, 0), new Vector3(0.08f, 0, 0) };
        triangles = new List<int> { 0, 1, 2, 2, 3, 4 };
        // With 0.1, v2 (XZ distance 0.05) and v4 (0.08) join v0, but v3 at 0.15 stays apart even
        // though it is only 0.07 from v4. The group takes v4's position, and the indices become 0,
        // 1, 0, 0, 2, 0.
        MeshTool.WeldVertexXZ(ref vertices, ref triangles, 0.1f);
        Assert.Equal(new List<Vector3> { new Vector3(0.08f, 0, 0), new Vector3(1, 0, 0), new Vector3(0.15f, 0, 0) }, vertices);
        Assert.Equal(new[] { 0, 1, 0, 0, 2, 0 }, triangles);
        // vertices[1] takes (1.05,3,0), the earlier match within 0.1 in XZ, over the exact (1,0,0)
        // after it; vertices[0] has no match and stays.
        MeshTool.WeldVertexRepositionXZ(ref vertices, new List<Vector3> { new Vector3(5, 5, 5), new Vector3(1.05f, 3, 0), new Vector3(1, 0, 0) }, 0.1f);
        Assert.True(vertices[1] == new Vector3(1.05f, 3, 0));
        Assert.True(vertices[0] == new Vector3(0.08f, 0, 0));

        Mesh quad = Quad();
        quad.name = "Quad";
        quad.normals = Enumerable.Repeat(Vector3.up, 6).ToArray();
        quad.uv = new[] { Vector2.zero, Vector2.zero, Vector2.one, Vector2.zero, new Vector2(1, 0.5f), Vector2.one };
        // The quad's duplicated corners merge, taking 6 vertices down to 4, with the normals
        // following. With the UV check, corner (1,0,1) has UVs one and (1, 0.5), so it stays split
        // and gives 5 vertices, while corner (-1,0,-1) shares UV zero and merges.
        Mesh welded = MeshTool.WeldVertex(quad, 0.01f, false);
        Assert.Equal("Quad", welded.name);
        Assert.Equal(4, welded.vertices.Length);
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, welded.triangles);
        Assert.Equal(4, welded.normals.Length);
        Assert.Empty(welded.colors);
        // UV 가 다르면 떨어진 채로
        Assert.Equal(5, MeshTool.WeldVertex(quad, 0.01f, true).vertices.Length);

        // XZ 는 높이가 달라도 합친다
        Vector3[] stacked = quad.vertices.ToArray();
        // Vertex 5 now has vertex 1's XZ at height 2; the two merge, and the later height is kept.
        stacked[5] = new Vector3(-1, 2, 1);
        quad.vertices = stacked;
        welded = MeshTool.WeldVertexXZ(quad, 0.01f);
        Assert.Equal(3, welded.vertices.Length);
        Assert.True(welded.vertices[1] == new Vector3(-1, 2, 1));

        IntersectTriangle triangle = new IntersectTriangle(Vector3.zero, new Vector3(1, 0, 0), new Vector3(0, 0, 1));
        // The UV values are the weights of the second and third corners: 0.25 along x and 0.5
        // along z.
        Vector2 uv = triangle.GetUV(new Vector3(0.25f, 0, 0.5f));
        Assert.Equal((0.25f, 0.5f), (uv.x, uv.y));
        Vector2 outside = triangle.GetUV(new Vector3(1, 0, 1));
        // A point outside the triangle gives u + v = 2, which is over 1.
        Assert.True(outside.x + outside.y > 1);
        Vector2 flat = new IntersectTriangle(Vector3.zero, new Vector3(1, 0, 0), new Vector3(2, 0, 0)).GetUV(new Vector3(0.5f, 0, 0));
        // A flat (collinear) triangle gives a non-finite result.
        Assert.False(float.IsFinite(flat.x));
    }
}
