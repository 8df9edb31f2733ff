/*
 * Asset holding a list of brick types; each entry pairs a prefab with its points, color, number of
 * hits and coin value.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BriqueConfiguration", menuName = "Breakout/BriqueConfiguration")]

public class BriqueData : ScriptableObject
{
    [System.Serializable]
    public class BriqueTypes
    {
        public string name;
        public int Points;
        public Color color;
        public GameObject prefab;
        public int Life;
        public int coins;
    }
    public List<BriqueTypes> types;
}
