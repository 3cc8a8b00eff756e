// Stand-in for TextMesh Pro, written to run this project's scripts outside the Unity player. It
// holds the text, colour and spacing, and lays the text out as one plain line.
using UnityEngine;

namespace TMPro
{
	public class TextMeshProUGUI : UnityEngine.UI.Graphic
	{
		[SerializeField] string m_text = "";
		public float characterSpacing;
		public float fontSize = 36;

		public string text
		{
			get { return m_text; }
			set { m_text = value ?? ""; }
		}

		/// <summary>One mesh (material 0), four vertices a character: bottom-left, top-left, top-right, bottom-right.</summary>
		public TMP_TextInfo textInfo
		{
			get
			{
				float advance = fontSize / 2 + characterSpacing;
				var vertices = new Vector3[m_text.Length * 4];
				var characters = new TMP_CharacterInfo[m_text.Length];
				for (int i = 0; i < m_text.Length; i++)
				{
					characters[i].vertexIndex = i * 4;
					float x = i * advance;
					vertices[i * 4] = new Vector3(x, 0, 0);
					vertices[i * 4 + 1] = new Vector3(x, fontSize, 0);
					vertices[i * 4 + 2] = new Vector3(x + fontSize / 2, fontSize, 0);
					vertices[i * 4 + 3] = new Vector3(x + fontSize / 2, 0, 0);
				}
				var mesh = new TMP_MeshInfo { vertices = vertices, vertexCount = vertices.Length };
				return new TMP_TextInfo { meshInfo = new[] { mesh }, characterInfo = characters, characterCount = characters.Length };
			}
		}
	}

	public class TMP_TextInfo
	{
		public TMP_MeshInfo[] meshInfo;
		public TMP_CharacterInfo[] characterInfo;
		public int characterCount;
	}

	public struct TMP_CharacterInfo
	{
		public int materialReferenceIndex;
		public int vertexIndex;
	}

	public struct TMP_MeshInfo
	{
		public int vertexCount;
		public Vector3[] vertices;
	}
}
