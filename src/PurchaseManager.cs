using UnityEngine;
using SimpleJSON;
using System.IO;

/// <summary>
/// Purchase state lives in persistentDataPath/ItemPurchaseInfo.json. It is loaded once in Awake and
/// written back only by SavePurchaseItemInfo.
/// </summary>
public class PurchaseManager : MonoBehaviour
{
    private string path;
    private JSONNode JPurchaseItemInfo;
    public PurchaseManager()
    {
    }

    // Read JSON from file
    private JSONNode ReadFileIntoNode(string file)
    {
        // Returns null when the file does not exist (Awake then starts from an empty object).
        JSONNode N = null;
        string temp = null;   

        //Read as byte
        path = Application.persistentDataPath+"/" + file + ".json";

        if (File.Exists(path))
        {
             using (var stream = new FileStream(path, FileMode.Open))
             {
                using (StreamReader reader = new StreamReader(stream))
                {
                    temp = reader.ReadToEnd();
                    reader.Close();
                }
                stream.Close();
            }
            N =  JSON.Parse(temp);
        }
        return N;
    }

    void Awake() {
        JPurchaseItemInfo = ReadFileIntoNode("ItemPurchaseInfo") ?? JSON.Parse("{}");
    }

    //Return if a item is purchased or not
    public bool GetPurchaseItemState(string carName, ECarParts carPart, int index)
    {
        // Lookup order is car name, then the part enum used as an array index, then the item index
        // within that part.
        return JPurchaseItemInfo[carName][(int)carPart][index].AsBool;
    }
    
    //Set true for purchased
    public void SetPurchaseItemState(string carName, ECarParts carPart, int index, bool state)
    {
        JPurchaseItemInfo [carName] [(int)carPart] [index].AsBool = state;
    }

    //Save purchaseItemInfo in JSON format
    public void SavePurchaseItemInfo()
    {
        string Save = JPurchaseItemInfo.ToString();
        path = Application.persistentDataPath+"/ItemPurchaseInfo.json";
        // FileMode.Create truncates any existing file, so the whole tree is rewritten on every
        // save.
        using (var stream = new FileStream(path, FileMode.Create))
        {
            using (StreamWriter writer = new StreamWriter(stream))
            {
                writer.Write(Save);
                writer.Close();
            }
            stream.Close();
        }
    }

}
