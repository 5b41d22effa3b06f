// Stand-in for the SimpleJSON library (not its code): JSON.Parse and JSONNode over
// System.Text.Json.Nodes, which does the parsing and the writing.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return new JSONNode(JsonNode.Parse(aJSON), null, null);
		}
	}

	/// <summary>
	/// A place in a JSON tree. Indexing a missing key gives a node that is not in the tree yet;
	/// assigning a value to it creates the missing objects (string keys) and arrays (int indices,
	/// padded with nulls) along the path.
	/// </summary>
	public class JSONNode
	{
		JsonNode m_Node;
		readonly JSONNode m_Parent;
		readonly object m_Key;

		internal JSONNode(JsonNode node, JSONNode parent, object key)
		{
			m_Node = node;
			m_Parent = parent;
			m_Key = key;
		}

		public JSONNode this[string aKey]
		{
			get
			{
				JsonNode child = null;
				if (m_Node is JsonObject obj)
					obj.TryGetPropertyValue(aKey, out child);
				return new JSONNode(child, this, aKey);
			}
		}

		public JSONNode this[int aIndex]
		{
			get
			{
				JsonNode child = m_Node is JsonArray arr && aIndex >= 0 && aIndex < arr.Count ? arr[aIndex] : null;
				return new JSONNode(child, this, aIndex);
			}
		}

		/// <summary>true for JSON true; a missing node or any other value reads false.</summary>
		public bool AsBool
		{
			get { return m_Node != null && m_Node.GetValueKind() == JsonValueKind.True; }
			set { Assign(JsonValue.Create(value)); }
		}

		void Assign(JsonNode value)
		{
			if (m_Parent != null)
			{
				JsonNode container = m_Parent.Container(m_Key is int);
				if (container is JsonArray arr)
				{
					int index = (int)m_Key;
					while (arr.Count <= index)
						arr.Add(null);
					arr[index] = value;
				}
				else
					((JsonObject)container)[(string)m_Key] = value;
			}
			m_Node = value;
		}

		JsonNode Container(bool array)
		{
			if (m_Node == null)
				Assign(array ? new JsonArray() : new JsonObject());
			return m_Node;
		}

		public override string ToString()
		{
			return m_Node == null ? "null" : m_Node.ToJsonString();
		}
	}
}
