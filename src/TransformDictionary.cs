/*
 * In Awake, builds a name-to-Transform dictionary from a serialized array of pairs set in the
 * inspector. GeneratedDictionary returns it by reference and is null before Awake runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class TransformDictionary : MonoBehaviour
{
    [Serializable]
    public class Pair
    {
        public string _name;
        public Transform _item;
    }

    [SerializeField]
    protected Pair[] _editorDictionary;

    protected Dictionary<string, Transform> _dictionary;

    public Dictionary<string, Transform> GeneratedDictionary
    {
        get { return _dictionary; }
    }

    protected virtual void Awake()
    {
        CreateDictionary();
    }

    protected virtual void CreateDictionary()
    {
        _dictionary = new Dictionary<string, Transform>(_editorDictionary.Length);

        foreach (var transformPair in _editorDictionary)
        {
            // Dictionary.Add throws on a duplicate or null name, so every pair needs a distinct,
            // non-null name.
            _dictionary.Add(transformPair._name, transformPair._item);
        }
    }
}
