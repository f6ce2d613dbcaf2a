/*
 * Holds static helpers for the Util namespace. They cover cubic Bezier and Catmull-Rom curve
 * points, signed angles and directions on PVector3, a walk along a waypoint polyline, speed unit
 * conversions, an alpha setter for colors, and byte-level routines for MD5 hex, XOR masking,
 * struct marshalling and checksums. The only shared state is Calc.Random, a clock-seeded
 * System.Random that RandomInsideXZ draws from. Some helpers build on others: Bezier.GetLength
 * sums chords between Calculate samples, RandomInsideXZ turns a random angle into a direction
 * through GetRotateY, and RawSerialize and RawDeSerialize size their buffers with
 * RawSerializeSize.
 */
using System;
using System.Collections.Generic;

namespace Util
{

    public class Bezier
    {
        /// <summary>
        /// 베지어 계산
        /// </summary>
        /// <param name="p0">시작점</param>
        /// <param name="p1">조절점1</param>
        /// <param name="p2">조절점2</param>
        /// <param name="p3">끝점</param>
        /// <param name="t">0~1 사이 수</param>
        /// <returns></returns>
        static public UnityEngine.Vector3 Calculate(UnityEngine.Vector3 p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, UnityEngine.Vector3 p3, float t)
        {
            // The cubic weights u^3, 3u^2t, 3ut^2 and t^3 always sum to 1. At t = 0.5 they are
            // 0.125, 0.375, 0.375 and 0.125, and t = 0 or t = 1 returns p0 or p3 exactly.
            float tt = t * t;
            float ttt = tt * t;
            float u = 1.0f - t;
            float uu = u * u;
            float uuu = uu * u;

            UnityEngine.Vector3 v = UnityEngine.Vector3.zero;
            v += uuu * p0;
            v += 3.0f * uu * t * p1;
            v += 3.0f * u * tt * p2;
            v += ttt * p3;

            return v;
        }


        /// <summary>
        /// Approximates arc length by summing count straight chords between count + 1 samples; the
        /// default of 16 uses 17 samples. The chord sum can only fall short of the true length, so
        /// more samples get closer. A count of zero or less returns 0.
        /// </summary>
        static public float GetLength(UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, UnityEngine.Vector3 p3, UnityEngine.Vector3 p4, int count = 16)
        {
            float dist = 0.0f;

            UnityEngine.Vector3 curPos = UnityEngine.Vector3.zero;
            for (int i = 0; i <= count; ++i)
            {
                float t = i / (float)count;
                UnityEngine.Vector3 pos = Calculate(p1, p2, p3, p4, t);
                if (i == 0)
                {
                    curPos = pos;
                }
                else
                {
                    dist += (curPos - pos).magnitude;
                    curPos = pos;
                }
            }

            return dist;
        }
    }


    public class Calc
    {

        /// <summary>
        /// 내적을 이용한 벡터간 각도 얻기 (세번째 벡터는 이 두백터의 외적으로 만듬, 삼각함수)
        /// </summary>
        static public float GetAngle(PVector3 cur, PVector3 tar, PVector3 up)
        {
            // Float rounding can push the dot product of two unit vectors just past plus or minus
            // 1, where Acos returns NaN; the clamp prevents that.
            float cos = PVector3.Dot(cur.normalized, tar.normalized);
            cos = cos > +1.0f ? +1.0f : cos;
            cos = cos < -1.0f ? -1.0f : cos;
            float Angle = (float)System.Math.Acos(cos) * 180.0f / (float)System.Math.PI;
            // The sign comes from the side of up on which the cross product lies. A zero or
            // negative result counts as negative, so exactly opposite vectors give -180 and
            // results span -180 to 180.
            float Dir = PVector3.Dot(PVector3.Cross(cur, tar), up) > +0.0f ? +1 : -1;

            return Angle * Dir;
        }

        /// <summary>
        /// Returns the angle from +z in degrees, signed by x. (1,0,0) gives 90, and (0,0,-1) gives
        /// -180 because x = 0 counts as negative. The y part is not removed first, so (1,1,0) also
        /// gives 90.
        /// </summary>
        static public float GetAngleY(PVector3 tar)
        {
            PVector3 vec = tar.normalized;
            float Angle = (float)System.Math.Acos(vec.z) * 180.0f / (float)System.Math.PI;
            float Dir = vec.x > +0.0f ? +1 : -1;

            return Angle * Dir;
        }

        /// <summary>
        /// Measures the same angle from +z but signs it by y. Downward vectors give positive
        /// angles, so (0,-1,0) yields 90 and (0,1,0) yields -90.
        /// </summary>
        static public float GetAngleX(PVector3 tar)
        {
            PVector3 vec = tar.normalized;
            float Angle = (float)System.Math.Acos(vec.z) * 180.0f / (float)System.Math.PI;
            float Dir = -vec.y > +0.0f ? +1 : -1;

            return Angle * Dir;
        }

        /// <summary>
        /// Converts degrees to a unit vector on the XZ plane: 0 gives (0,0,1) and 90 gives (1,0,0).
        /// For angles strictly between -180 and 180, GetAngleY returns the same angle back.
        /// </summary>
        static public PVector3 GetRotateY(float rot)
        {
            return new PVector3((float)System.Math.Sin(rot / 180.0f * System.Math.PI), 0.0f, (float)System.Math.Cos(rot / 180.0f * System.Math.PI));
        }

        /// <summary>
        /// The cast keeps only the low 32 bits of the tick count as the seed.
        /// </summary>
        static public System.Random Random = new System.Random((int)System.DateTime.Now.Ticks);

        static public PVector3 RandomInsideXZ()
        {
            float r0 = (float)Random.NextDouble();
            float r1 = (float)Random.NextDouble();

            // The radius is drawn uniformly from 0 up to 1, so points lie more densely near the
            // centre than near the rim.
            return GetRotateY(r0 * 360.0f) * r1;
        }

        /// <summary>
        /// Walks dist along the polyline ways and writes the point reached and the unit direction
        /// of the segment it lies on. Null or empty ways leave pos and dir untouched, and a single
        /// point sets pos only.
        /// </summary>
        static public void GetWayPos(List<PVector3> ways, float dist, ref PVector3 pos, ref PVector3 dir)
        {
            if (ways == null)
            {
                return;
            }

            if (ways.Count == 0)
            {
                return;
            }

            for (int i = 0; i < ways.Count; i++)
            {
                // Beyond the total length the result stops at the last point, with dir running
                // from that point back toward the one before it.
                if (i == ways.Count - 1)
                {
                    pos = ways[i];
                    if (i > 0)
                    {
                        dir = (ways[i - 1] - ways[i]).normalized;
                    }
                    break;
                }

                PVector3 spos = ways[i];
                PVector3 ab = ways[i + 1] - ways[i];
                pos = spos;
                dir = ab.normalized;

                float mag = ab.magnitude;
                dist -= mag;

                // dist turned negative inside this segment, so mag + dist is how far into the
                // segment the target lies. For example, ways (0,0,0), (10,0,0), (10,0,10) with
                // dist 15 leave 5 after the first segment and then -5, giving pos (10,0,5) and dir
                // (0,0,1). A dist landing exactly on a joint reports the joint with the next
                // segment's direction.
                if (dist < 0.0f)
                {
                    pos = spos + dir * (mag + dist);
                    break;
                }
            }
        }

        /// <summary>
        /// 1 m/s equals 3.6 km/h, so 36 km/h gives 10 m/s.
        /// </summary>
        static public float KMPHtoMPS(float kmph)
        {
            return kmph / 3.6f;
        }

        static public float MPStoKMPH(float mps)
        {
            return mps * 3.6f;
        }

        /// <summary>
        /// One turn covers 2πr metres, so metres per minute times 60/1000 gives rpm * π * r * 0.12
        /// km/h with radius in metres. A radius of 0.5 at 1000 rpm gives about 188.5.
        /// </summary>
        static public float RPMtoKMPH(float radius, float rpm /* Revolution Per Minute */)
        {
            return rpm * (float)System.Math.PI * radius * 0.12f;
        }
    }

    public class CatmullRom
    {
        /// <summary>
        /// CatmullRom 계산
        /// </summary>
        /// <param name="p0">이전점</param>
        /// <param name="p1">시작점</param>
        /// <param name="p2">끝점</param>
        /// <param name="p3">다음점</param>
        /// <param name="t">0~1 사이 수</param>
        /// <returns></returns>
        static public UnityEngine.Vector3 Calculate(UnityEngine.Vector3 p0, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, UnityEngine.Vector3 p3, float t)
        {
            UnityEngine.Vector3 v = new UnityEngine.Vector3();
            // These are uniform Catmull-Rom weights: t = 0 gives p1 and t = 1 gives p2. At t = 0.5
            // they are -0.0625, 0.5625, 0.5625 and -0.0625, and for any t they sum to 1.
            float cat0 = ((-t + 2.0f) * t - 1.0f) * t * 0.5f;
            float cat1 = ((3.0f * t - 5.0f) * t * t + 2.0f) * 0.5f;
            float cat2 = ((-3.0f * t + 4.0f) * t + 1.0f) * t * 0.5f;
            float cat3 = (t - 1.0f) * t * t * 0.5f;

            v.x = p0.x * cat0 + p1.x * cat1 + p2.x * cat2 + p3.x * cat3;
            v.y = p0.y * cat0 + p1.y * cat1 + p2.y * cat2 + p3.y * cat3;
            v.z = p0.z * cat0 + p1.z * cat1 + p2.z * cat2 + p3.z * cat3;

            return v;
        }
    }

    public class ColorFunc
    {
        /// <summary>
        /// Color is a struct passed by value, so the caller's color is unchanged and the edited
        /// copy is returned.
        /// </summary>
        static public UnityEngine.Color ChangeAlpha(UnityEngine.Color c, float a)
        {
            c.a = a;
            return c;
        }
    }

    public class Crypto
    {
        /// <summary>
        /// Hashes the UTF-8 bytes with MD5 and returns 32 uppercase hex digits.
        /// BitConverter.ToString emits uppercase pairs joined by dashes, which are stripped.
        /// </summary>
        public static string MD5HashCrypt(string datastr)
        {
            byte[] Source_byte = System.Text.Encoding.UTF8.GetBytes(datastr);
            System.Security.Cryptography.MD5 MD5Hash = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] Dest_byte = MD5Hash.ComputeHash(Source_byte);

            return BitConverter.ToString(Dest_byte).Replace("-", string.Empty);
        }
        private static string DesEncrypt(string data, string key)
        {
            byte[] bytesKey = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] bytesValue = System.Text.Encoding.UTF8.GetBytes(data);
            System.IO.MemoryStream dStream = new System.IO.MemoryStream();
            System.Security.Cryptography.DESCryptoServiceProvider cryptProvider = new System.Security.Cryptography.DESCryptoServiceProvider();
            cryptProvider.Key = bytesKey;
            cryptProvider.IV = bytesKey;

            System.Security.Cryptography.ICryptoTransform iTransform = cryptProvider.CreateEncryptor();
            System.Security.Cryptography.CryptoStream cryptStream = new System.Security.Cryptography.CryptoStream(dStream, iTransform, System.Security.Cryptography.CryptoStreamMode.Write);
            cryptStream.Write(bytesValue, 0, bytesValue.Length);
            cryptStream.FlushFinalBlock();

            return System.Text.Encoding.UTF8.GetString(dStream.ToArray());
        }

        private static string DesDecrypt(string data, string key)
        {
            byte[] bytesKey = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] bytesValue = System.Text.Encoding.UTF8.GetBytes(data);
            System.IO.MemoryStream dStream = new System.IO.MemoryStream();

            System.Security.Cryptography.DESCryptoServiceProvider cryptProvider = new System.Security.Cryptography.DESCryptoServiceProvider();
            cryptProvider.Key = bytesKey;
            cryptProvider.IV = bytesKey;                //초기화 벡터니깐 위의 키를 사용하도록한다.

            System.Security.Cryptography.ICryptoTransform iTransform = cryptProvider.CreateDecryptor();
            System.Security.Cryptography.CryptoStream cryptStream = new System.Security.Cryptography.CryptoStream(dStream, iTransform, System.Security.Cryptography.CryptoStreamMode.Write);
            cryptStream.Write(bytesValue, 0, bytesValue.Length);
            cryptStream.FlushFinalBlock();

            return System.Text.Encoding.UTF8.GetString(dStream.ToArray());
        }


        /// <summary>
        /// Applies repeating-key XOR over the key's UTF-8 bytes, so key 'ab' masks the data with a,
        /// b, a, b and so on. Running the result through again with the same key restores the data.
        /// </summary>
        public static byte[] XOR(byte[] data, string key)
        {
            byte[] bytesKey = System.Text.Encoding.UTF8.GetBytes(key);

            byte[] bytesValue = new byte[data.Length];
            for (int i = 0; i < data.Length; ++i)
            {
                byte k = bytesKey[i % bytesKey.Length];
                bytesValue[i] = (byte)(data[i] ^ k);
            }

            return bytesValue;
        }

        /// <summary>
        /// This is the type's unmanaged marshalled size, which can differ from its managed size
        /// because of layout and marshalling rules.
        /// </summary>
        public static int RawSerializeSize<Type>()
        {
            return System.Runtime.InteropServices.Marshal.SizeOf(typeof(Type));
        }

        public static byte[] RawSerialize<Type>(Type obj)
        {
            int size = RawSerializeSize<Type>();
            if (size == 0) { return null; }

            IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            // The buffer is fresh from AllocHGlobal and has no old content to release, so the last
            // argument is false.
            System.Runtime.InteropServices.Marshal.StructureToPtr(obj, buffer, false);
            byte[] ret = new byte[size];
            System.Runtime.InteropServices.Marshal.Copy(buffer, ret, 0, size);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
            return ret;
        }

        public static Type RawDeSerialize<Type>(byte[] data)
        {
            int size = RawSerializeSize<Type>();
            // Data shorter than the struct yields default. Extra trailing bytes are ignored
            // because only size bytes are copied.
            if (size > data.Length) { return default(Type); }

            IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            System.Runtime.InteropServices.Marshal.Copy(data, 0, buffer, size);
            object ret = System.Runtime.InteropServices.Marshal.PtrToStructure(buffer, typeof(Type));
            System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
            return (Type)ret;
        }

        /// <summary>
        /// Adds each byte as a value from 0 to 255, so {1, 2, 255} gives 258. Order does not
        /// matter, so swapped bytes give the same sum.
        /// </summary>
        public static int GetCheckSum(byte[] src)
        {
            int checkSum = 0;
            for(int i = 0; i < src.Length; ++i)
            {
                checkSum += src[i];
            }
            return checkSum;
        }
    }
}
