/*
 * Offers a static JSON.Parse entry that passes the string to JSONNode.Parse and returns that node.
 */
using UnityEngine;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
