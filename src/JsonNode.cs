/*
 * Typed read access to a Hashtable that holds a JSON object. A missing key gives 0 from GetInt and
 * GetFloat, false from GetBool, null from GetString and GetNode, and an empty array from GetList.
 */
using System;
using System.Collections;
using UnityEngine;

public class JsonNode
{

    private Hashtable hash;

    public JsonNode()
    {
        hash = new Hashtable();
    }

    public JsonNode(Hashtable hash)
    {
        if (hash == null)
            throw new UnityException("Hash must be not null");

        this.hash = hash;
    }

    public float GetFloat(string key)
    {
        // Convert.ToSingle accepts any boxed numeric type, such as a double or long from a parser,
        // and turns null into 0.
        return Convert.ToSingle(hash[key]);
    }

    public int GetInt(string key)
    {
        if (hash[key] != null)
            return Convert.ToInt32(hash[key]);

        return 0;
    }

    public string GetString(string key)
    {
        return (string)hash[key];
    }

    public bool GetBool(string key)
    {
        // This is a direct unbox, so a value that is not a bool throws.
        if (hash[key] != null)
            return (bool)hash[key];

        return false;
    }

    public JsonNode GetNode(string key)
    {
        if (hash[key] == null)
            return null;

        // A nested object must be a Hashtable; any other value type makes the cast throw.
        return new JsonNode((Hashtable)hash[key]);
    }

    public JsonNode[] GetList(string key)
    {
        ArrayList list = (ArrayList)hash[key];

        if (list == null)
            return new JsonNode[0];

        var res = new JsonNode[list.Count];
        // Every element must be a Hashtable, so a list of plain numbers or strings throws here.
        for (int i = 0; i < res.Length; ++i)
            res[i] = new JsonNode((Hashtable)list[i]);

        return res;
    }

    public bool Contains(string key)
    {
        return hash.Contains(key);
    }

    public Hashtable ToHashtable()
    {
        // This returns the live table, not a copy, so changes made through it are seen by this
        // node.
        return hash;
    }

    public static implicit operator JsonNode(Hashtable hash)
    {
        // The conversion lets a Hashtable be used wherever a JsonNode is expected; a null table
        // throws through the constructor.
        return new JsonNode(hash);
    }
}
