// Stand-in for the Unity engine (not Unity's code): Matrix4x4, a 4x4 float matrix that
// transforms column vectors, indexed [row, column].
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		[InlineArray(16)]
		struct Cells { float m_First; }

		Cells m_Cells;

		public float this[int row, int column]
		{
			get => m_Cells[row * 4 + column];
			set => m_Cells[row * 4 + column] = value;
		}

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = default;
				m[0, 0] = m[1, 1] = m[2, 2] = m[3, 3] = 1f;
				return m;
			}
		}

		/// <summary>Translation times rotation times scale.</summary>
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Matrix4x4 m = identity;
			Vector3[] columns = { q * new Vector3(s.x, 0f, 0f), q * new Vector3(0f, s.y, 0f), q * new Vector3(0f, 0f, s.z), pos };
			for (int c = 0; c < 4; c++)
			{
				m[0, c] = columns[c].x;
				m[1, c] = columns[c].y;
				m[2, c] = columns[c].z;
			}
			return m;
		}

		/// <summary>The inverse of TRS(pos, q, s): scale^-1 times rotation^-1 times translation^-1.</summary>
		internal static Matrix4x4 InverseTRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Matrix4x4 m = TRS(Vector3.zero, Quaternion.Inverse(q), Vector3.one);
			float[] inv = { 1f / s.x, 1f / s.y, 1f / s.z };
			for (int r = 0; r < 3; r++)
				for (int c = 0; c < 3; c++)
					m[r, c] *= inv[r];
			Vector3 t = m.MultiplyVector(-pos);
			m[0, 3] = t.x;
			m[1, 3] = t.y;
			m[2, 3] = t.z;
			return m;
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 m = default;
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
					m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
			return m;
		}

		/// <summary>Transforms a point, dividing by w as a projection needs.</summary>
		public Vector3 MultiplyPoint(Vector3 p)
		{
			Vector3 v = MultiplyVector(p);
			float w = this[3, 0] * p.x + this[3, 1] * p.y + this[3, 2] * p.z + this[3, 3];
			return new Vector3(v.x + this[0, 3], v.y + this[1, 3], v.z + this[2, 3]) / w;
		}

		/// <summary>Transforms a direction: the 3x3 part only.</summary>
		public Vector3 MultiplyVector(Vector3 v) => new Vector3(
			this[0, 0] * v.x + this[0, 1] * v.y + this[0, 2] * v.z,
			this[1, 0] * v.x + this[1, 1] * v.y + this[1, 2] * v.z,
			this[2, 0] * v.x + this[2, 1] * v.y + this[2, 2] * v.z);
	}
}
