/*
 * Exercises the Util helpers one by one: curve and angle maths, waypoint lookup, unit conversion,
 * XOR and raw struct serialization, log formatting, hierarchy walking and the PVector3 type. Near
 * compares vectors within 1e-4 so float rounding does not fail exact checks. Tests that build
 * GameObjects clear the engine first, so objects from earlier tests cannot show up in their
 * searches or counts.
 */
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Util;

public class UtilTests
{
    /// <summary>
    /// Sequential layout makes RawSerialize copy the fields in their declared order. Serializable
    /// lets the BinaryFormatter round trip below accept it inside a dictionary.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    struct Record
    {
        public int Id;
        public float Score;
        public byte Flag;
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-4f, expected + " != " + actual);
    }

    [Fact]
    public void CurvesAnglesAndUnits()
    {
        Vector3 p0 = Vector3.zero, p1 = new Vector3(1, 0, 0), p2 = new Vector3(2, 0, 0), p3 = new Vector3(3, 0, 0);
        Near(p0, Bezier.Calculate(p0, Vector3.up, Vector3.right, p3, 0));
        Near(p3, Bezier.Calculate(p0, Vector3.up, Vector3.right, p3, 1));
        // Worked example: at t=0.5 the cubic weights are 0.125, 0.375, 0.375 and 0.125. That gives
        // 0.375*up + 0.5*(3,0,0) = (1.5, 0.375, 0).
        Near(new Vector3(1.5f, 0.375f, 0), Bezier.Calculate(p0, Vector3.up, p3, p3, 0.5f));
        Assert.Equal(3, Bezier.GetLength(p0, p1, p2, p3), 4);
        // Chords cut the corners of a curve, so 4 segments give a shorter length than 64.
        Assert.True(Bezier.GetLength(p0, Vector3.up * 3, p3 + Vector3.up * 3, p3, 4) < Bezier.GetLength(p0, Vector3.up * 3, p3 + Vector3.up * 3, p3, 64));
        Near(p1, CatmullRom.Calculate(p0, p1, p2, p3, 0));
        Near(p2, CatmullRom.Calculate(p0, p1, p2, p3, 1));
        // CatmullRom passes through p1 at t=0 and p2 at t=1. With evenly spaced collinear points,
        // the midpoint lands halfway between them.
        Near(new Vector3(1.5f, 0, 0), CatmullRom.Calculate(p0, p1, p2, p3, 0.5f));

        // 각도: 부호는 외적이 up 쪽인지로
        Assert.Equal(90, Calc.GetAngle(PVector3.forward, PVector3.right, PVector3.up), 3);
        Assert.Equal(-90, Calc.GetAngle(PVector3.forward, new PVector3(-1, 0, 0), PVector3.up), 3);
        Assert.Equal(180, Math.Abs(Calc.GetAngle(PVector3.forward, new PVector3(0, 0, -2), PVector3.up)), 3);
        // GetAngleY is measured from forward in the XZ plane, and its sign follows the side of x.
        Assert.Equal(45, Calc.GetAngleY(new PVector3(1, 0, 1)), 3);
        Assert.Equal(-45, Calc.GetAngleY(new PVector3(-1, 0, 1)), 3);
        // A direction pointing down (negative y) gives a positive X angle.
        Assert.Equal(45, Calc.GetAngleX(new PVector3(0, -1, 1)), 3);
        Assert.Equal(-45, Calc.GetAngleX(new PVector3(0, 1, 1)), 3);
        Near(Vector3.right, Calc.GetRotateY(90));
        for (int i = 0; i < 20; i++)
        {
            PVector3 r = Calc.RandomInsideXZ();
            // Every sample must lie in the unit disc on the ground plane.
            Assert.True(r.magnitude <= 1 && r.y == 0);
        }

        // 길 위의 위치: 중간, 끝을 넘으면 마지막 점에서 뒤쪽을 본다
        List<PVector3> ways = new List<PVector3> { PVector3.zero, new PVector3(0, 0, 2), new PVector3(3, 0, 2) };
        PVector3 pos = null, dir = null;
        // Worked example: the path has segments of 2 and 3. Distance 3 uses the first 2, then goes
        // 1 along the second segment, giving (1,0,2) while facing +x.
        Calc.GetWayPos(ways, 3, ref pos, ref dir);
        Near(new Vector3(1, 0, 2), pos);
        Near(Vector3.right, dir);
        // Distance 9 is past the total of 5, so the position clamps to the last point.
        Calc.GetWayPos(ways, 9, ref pos, ref dir);
        Near(new Vector3(3, 0, 2), pos);
        Near(Vector3.left, dir);
        // An empty list leaves pos as the previous call set it.
        Calc.GetWayPos(new List<PVector3>(), 1, ref pos, ref dir);
        Near(new Vector3(3, 0, 2), pos);

        // Worked example: 36 km/h / 3.6 = 10 m/s, and 10 m/s * 3.6 = 36 km/h.
        Assert.Equal(10, Calc.KMPHtoMPS(36), 4);
        Assert.Equal(36, Calc.MPStoKMPH(10), 4);
        // Worked example: radius 0.5 gives a circumference of π m. At 1000 rpm that is 1000π
        // m/min, which is 60000π m/h, or 60π km/h.
        Assert.Equal(60 * MathF.PI, Calc.RPMtoKMPH(0.5f, 1000), 2);

        Color c = ColorFunc.ChangeAlpha(new Color(0.1f, 0.2f, 0.3f), 0.5f);
        Assert.Equal((0.1f, 0.2f, 0.3f, 0.5f), (c.r, c.g, c.b, c.a));
    }

    [Fact]
    public void CryptoAndSerializeRoundTrip()
    {
        // The digest is expected as uppercase hex.
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Crypto.MD5HashCrypt("abc"));
        byte[] data = { 1, 2, 3, 250, 0, 77 };
        byte[] coded = Crypto.XOR(data, "key");
        Assert.NotEqual(data, coded);
        // The key bytes repeat, so index 3 of a three-byte key wraps back to its first byte.
        Assert.Equal((byte)(1 ^ 'k'), coded[0]);
        Assert.Equal((byte)(250 ^ 'k'), coded[3]);
        // Applying XOR again with the same key restores the input.
        Assert.Equal(data, Crypto.XOR(coded, "key"));

        Record record = new Record { Id = 42, Score = 1.5f, Flag = 7 };
        byte[] raw = Crypto.RawSerialize(record);
        Assert.Equal(Crypto.RawSerializeSize<Record>(), raw.Length);
        // A trailing extra byte is ignored, while a buffer shorter than the struct gives
        // default(Record).
        Assert.Equal(record, Crypto.RawDeSerialize<Record>(raw.Concat(new byte[] { 9 }).ToArray()));
        Assert.Equal(default(Record), Crypto.RawDeSerialize<Record>(raw.Take(4).ToArray()));
        // The checksum is the plain sum of the bytes: 333.
        Assert.Equal(1 + 2 + 3 + 250 + 77, Crypto.GetCheckSum(data));

        // BinaryFormatter 가 이 런타임에서 돈다
        Dictionary<string, Record> map = new Dictionary<string, Record> { ["a"] = record };
        MemoryStream stream = Serialize.SerializeToStream(map);
        // The stream is left at its end after writing, yet DeserializeFromStream still reads the
        // dictionary back from it.
        Assert.Equal(stream.Length, stream.Position);
        Dictionary<string, Record> back = (Dictionary<string, Record>)Serialize.DeserializeFromStream(stream);
        Assert.Equal(record, back["a"]);
    }

    [Fact]
    public void ExtentionsSingletonLoggerMarketGizmos()
    {
        Vector3 v = new Vector3(3, 4, 12);
        Assert.Equal(new Vector3(3, 4, 0), v.XY());
        Assert.Equal(new Vector3(0, 4, 12), v.YZ());
        Assert.Equal(new Vector3(3, 0, 12), v.XZ());
        // Worked example: XYN drops z and normalizes, so (3,4,0)/5 = (0.6,0.8,0).
        Near(new Vector3(0.6f, 0.8f, 0), v.XYN());
        Near(new Vector3(0, 4, 12) / MathF.Sqrt(160), v.YZN());
        Near(new Vector3(3, 0, 12) / MathF.Sqrt(153), v.XZN());
        List<int> list = new List<int> { 1, 2, 3, 2 };
        // Only the first match is replaced; the second 2 stays.
        list.Replace(9, (i) => i == 2);
        Assert.Equal(new[] { 1, 9, 3, 2 }, list);
        // When nothing matches, the list is left unchanged.
        list.Replace(8, (i) => i == 5);
        Assert.Equal(new[] { 1, 9, 3, 2 }, list);

        Assert.Same(Tables.Instance, Tables.Instance);

        string log = GameScene.Output(() =>
        {
            Util.Logger.Log("one");
            Util.Logger.Error("two");
            Util.Logger.Output("three");
            Market.ShowGooglePlay("com.game.racing");
            Market.ShowAppStore("kr", "racing", "123");
        });
        string[] lines = log.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        // The stamp is two groups of three two-digit fields in brackets. Error lines carry an
        // "Error: " prefix before the stamp.
        string stamp = @"\[\d\d/\d\d/\d\d \d\d/\d\d/\d\d\] ";
        Assert.Matches("^" + stamp + "one$", lines[0]);
        Assert.Matches("^Error: " + stamp + "two$", lines[1]);
        Assert.Matches("^" + stamp + "three$", lines[2]);
        // The market calls are not opened; they show up as OpenURL lines built from their
        // arguments.
        Assert.Equal("OpenURL https://play.google.com/store/apps/details?id=com.game.racing", lines[3]);
        Assert.Equal("OpenURL http://itunes.apple.com/kr/app/racing/id123?mt=8", lines[4]);

        // 상자의 12 모서리: 축을 따라 길이 1, 모두 다르고 꼭짓점마다 셋
        UnityEngine.Engine.Clear();
        DrawGizmos.DrawBox(new GameObject("Box").transform);
        // 24 points form 12 start/end pairs, one per edge.
        Assert.Equal(24, DrawGizmos.Box.Length);
        HashSet<string> edges = new HashSet<string>();
        for (int i = 0; i < 24; i += 2)
        {
            Vector3 a = DrawGizmos.Box[i], b = DrawGizmos.Box[i + 1];
            Assert.Equal(1, (a - b).magnitude, 5);
            // Each key is ordered by coordinate sum, so an edge is counted once whichever way
            // round it was drawn.
            Assert.True(edges.Add(a.x + a.y + a.z < b.x + b.y + b.z ? a + "-" + b : b + "-" + a));
        }
        // Each corner must appear in exactly three edges.
        Assert.All(DrawGizmos.Box.GroupBy((p) => p.ToString()), (g) => Assert.Equal(3, g.Count()));
        // DrawCircle and DrawArc are only expected to run without throwing.
        DrawGizmos.DrawCircle(Vector3.zero, 1);
        DrawGizmos.DrawArc(Vector3.zero, Vector3.forward, 90, 1);
    }

    [Fact]
    public void ObjectFuncWalksTheHierarchy()
    {
        UnityEngine.Engine.Clear();
        // The tree is Root→A→B and Root→Icon, with B inactive.
        GameObject root = new GameObject("Root"), a = new GameObject("A"), b = new GameObject("B"), icon = new GameObject("Icon");
        a.transform.SetParent(root.transform);
        b.transform.SetParent(a.transform);
        icon.transform.SetParent(root.transform);
        b.SetActive(false);
        Rigidbody body = root.AddComponent<Rigidbody>();
        BoxCollider box = b.AddComponent<BoxCollider>();

        // 경로: 이름마다 자식, 빈 칸 둘(//)은 부모, 빈 칸 하나는 무시
        Assert.Same(b, ObjectFunc.GetGameObjectInGameObject(root, "A/B"));
        Assert.Same(b, ObjectFunc.GetGameObjectInGameObject(root, "A//B"));
        // From A, "//" steps up to Root and then finds Icon.
        Assert.Same(icon, ObjectFunc.GetGameObjectInGameObject(a, "//Icon"));
        // From B, two "//" climb to Root.
        Assert.Same(icon, ObjectFunc.GetGameObjectInGameObject(b, "////Icon"));
        Assert.Same(root, ObjectFunc.GetGameObjectInGameObject(root, ""));
        // Root has no parent, so the path fails.
        Assert.Null(ObjectFunc.GetGameObjectInGameObject(root, "//A"));
        Assert.Null(ObjectFunc.GetGameObjectInGameObject(root, "A/X"));
        Assert.Null(ObjectFunc.GetGameObjectInGameObject(null, "A"));
        Assert.Same(box, ObjectFunc.GetComponentInGameObject<BoxCollider>(root, "A/B"));
        Assert.Null(ObjectFunc.GetComponentInGameObject<BoxCollider>(root, "A/X"));
        // An empty path gives Root itself, which has no BoxCollider.
        Assert.Null(ObjectFunc.GetComponentInGameObject<BoxCollider>(root, ""));
        Assert.Same(body, ObjectFunc.GetComponentInGameObject<Rigidbody>(root));

        // 찾기: 깊이 먼저, 꺼진 것도
        Assert.Same(b, ObjectFunc.FindGameObjectInGameObject(root, "B"));
        Assert.Null(ObjectFunc.FindGameObjectInGameObject(root, "C"));
        Assert.Equal("Root/A/B", ObjectFunc.GetHierarchyText(b));
        Assert.Equal("", ObjectFunc.GetHierarchyText(null));
        Assert.Same(body, ObjectFunc.GetComponentInParentGameObject<Rigidbody>(b));
        Assert.Null(ObjectFunc.GetComponentInParentGameObject<BoxCollider>(icon));
        // The inactive B is included; null gives an empty result.
        Assert.Equal(new[] { box }, ObjectFunc.GetComponentsInChildren<BoxCollider>(root));
        Assert.Empty(ObjectFunc.GetComponentsInChildren<BoxCollider>(null));
        // GetAddComponent returns the existing collider on B and adds a new one to Icon.
        Assert.Same(box, ObjectFunc.GetAddComponent<BoxCollider>(b));
        Assert.NotNull(ObjectFunc.GetAddComponent<BoxCollider>(icon));
        Assert.Null(ObjectFunc.AddComponent<BoxCollider>(null));

        ObjectFunc.SetLayerAllChildren(root, 5);
        // The inactive B is relabelled too.
        Assert.All(new[] { root, a, b, icon }, (o) => Assert.Equal(5, o.layer));

        // 자식은 바로 꺼지고 프레임 끝에 사라진다
        ObjectFunc.DeactiveAndDestroyAllChild(root);
        Assert.False(a.activeSelf || icon.activeSelf);
        UnityEngine.Engine.Step(0.02f);
        Assert.Equal(0, root.transform.childCount);
        // B goes with its parent A.
        Assert.True(a == null && b == null);
    }

    [Fact]
    public void PVector3MathAndConversions()
    {
        PVector3 a = new PVector3(1, 2, 2), b = new PVector3(3, 0, -1);
        // Worked example: |(1,2,2)| = √9 = 3.
        Assert.Equal(3, a.magnitude, 5);
        Assert.Equal(9, a.sqrMagnitude);
        Near(new Vector3(4, 2, 1), a + b);
        Near(new Vector3(-2, 2, 3), a - b);
        Near(new Vector3(2, 4, 4), a * 2);
        Near(new Vector3(0.5f, 1, 1), a / 2);
        Assert.Equal(1, PVector3.Dot(a, b));
        // Worked example: (2·-1 − 2·0, 2·3 − 1·-1, 1·0 − 2·3) = (-2,7,-6).
        Near(new Vector3(-2, 7, -6), PVector3.Cross(a, b));
        Near(new Vector3(1, 2, 2) / 3, a.normalized);
        // A near-zero vector normalizes to zero instead of blowing up.
        Near(Vector3.zero, new PVector3(1e-6f, 0, 0).normalized);
        // Worked example: a−b = (-2,2,3), so the distance is √17.
        Assert.Equal(MathF.Sqrt(4 + 4 + 9), PVector3.Distance(a, b), 5);
        Near(new Vector3(1, 2, 0), a.XY());
        Near(new Vector3(0, 2, 2), a.YZ());
        Near(new Vector3(1, 0, 2), a.XZ());
        Near(new Vector3(1, 2, 0) / MathF.Sqrt(5), a.XYN());
        Near(new Vector3(0, 1, 1) / MathF.Sqrt(2), a.YZN());
        Near(new Vector3(1, 0, 2) / MathF.Sqrt(5), a.XZN());
        Assert.Equal("(1, 2, 2)", a.ToString());

        // Implicit conversions run both ways between PVector3 and Vector3.
        Vector3 v = a;
        PVector3 p = new Vector3(-1, 0.5f, 7);
        Assert.Equal(new Vector3(1, 2, 2), v);
        Assert.Equal((-1f, 0.5f, 7f), (p.x, p.y, p.z));
    }
}
