/*
 * Keeps key/value pairs in first-insertion order so they can be taken out like a queue while still
 * being looked up by key. The dictionary holds the values and the list holds the key order, and
 * every method changes both so that they keep the same set of keys. Adding a key that is already
 * present does not move it or add a second entry. Instead the new value is merged into the stored
 * one by the optional callback, or simply replaces it.
 */
using System;
using System.Collections.Generic;

namespace TalriTia.Collections {
  public class DictionaryQueue<TKey, TValue> {

    public delegate void DictionaryQueueUpdateItemDelegate(ref TValue oldValue, TValue newValue);

    public int Count {
      get { return _Values.Count; }
    }


    protected Dictionary<TKey, TValue> _Values = new Dictionary<TKey, TValue>();
    protected List<TKey> _KeyOrder = new List<TKey>();

    protected DictionaryQueueUpdateItemDelegate _UpdateItemCallback;


    public DictionaryQueue() { }


    public DictionaryQueue(DictionaryQueueUpdateItemDelegate updateItemCallback) 
      : this() 
    {
      _UpdateItemCallback = updateItemCallback;
    }


    /// <summary>
    /// With no callback the new value overwrites the old one. A callback may instead combine the
    /// two through the ref parameter.
    /// </summary>
    protected void UpdateItem(ref TValue oldValue, TValue newValue) {
      if (_UpdateItemCallback != null) _UpdateItemCallback(ref oldValue, newValue);
      else oldValue = newValue;
    }




    public void Add(TKey key, TValue value) {
      TValue curValue;
      if (_Values.TryGetValue(key, out curValue)) {
        UpdateItem(ref curValue, value);
        // TryGetValue hands back a copy, so the updated value must be written back, or changes to
        // value types would be lost.
        _Values[key] = curValue;
      }
      else {
        _Values[key] = value;
        _KeyOrder.Add(key);
      }
    }


    public void Add(DictionaryQueue<TKey, TValue> dict) {
      if (dict != null)
        foreach (TKey key in dict._KeyOrder) Add(key, dict._Values[key]);
    }


    public void Remove(TKey key) {
      _Values.Remove(key);
      // List.Remove searches linearly, so removal costs O(n) in the number of queued keys.
      _KeyOrder.Remove(key);
    }


    public void Enqueue(TKey key, TValue value) {
      Add(key, value);
    }


    public TValue Peek(out TKey key) {
      key = default(TKey);
      // Assigns the out key inside the indexer, so the key and value returned always belong to the
      // oldest entry.
      if (_KeyOrder.Count > 0) return _Values[key = _KeyOrder[0]];
      throw new InvalidOperationException("The DictionaryQueue is empty");
    }


    public TValue Dequeue(out TKey key) {
      TValue res = Peek(out key);
      // Peek has already thrown if the queue is empty, so index 0 exists here.
      _Values.Remove(_KeyOrder[0]);
      _KeyOrder.RemoveAt(0);
      return res;
    }
  }
}
