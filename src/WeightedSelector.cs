/*
 * Dictionary of integer weights that picks a key at random in proportion to its weight. Keys own
 * consecutive slices of the range 0 to TotalValue in insertion order, and a default frequency adds
 * a final slice that yields default(TKey). Add, Remove, Clear and the indexer keep the dictionary,
 * the order list and the running total in step, so ChooseElement can walk the list without
 * re-summing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeightedSelector<TKey> : IDictionary<TKey, int>
{
    /// <summary>
    /// _dictionary holds each key's weight; _list keeps insertion order, which fixes the slice each
    /// key owns in ChooseElement.
    /// </summary>
    Dictionary<TKey, int> _dictionary = new Dictionary<TKey, int>();
    List<TKey> _list = new List<TKey>();

    int _totalValue = 0;
    /// <summary>
    /// Weight of the trailing slice that returns default(TKey); it is set through
    /// SetDefaultFrequency or by a null key in the indexer.
    /// </summary>
    int _defaultFreq = 0;

    public int TotalValue { get { return _totalValue + _defaultFreq; } }

    public TKey ChooseElement()
    {
        return ChooseElement(UnityEngine.Random.Range(0f, 1f));
    }

    public TKey ChooseElement(double random)
    {
        if (random < 0 || random > 1)
            throw new System.Exception("ChooseElement expects a value between 0-1");

        int count = 0;
        // Example: A=2, B=3, default 5 gives a total of 10; random 0.3 gives 3.0, which passes A
        // (count 2) and stops at B (count 5); random 0.6 gives 6.0 and falls through to default. A
        // key with weight 0 never adds to count, so it is never chosen.
        double weightedValue = random * (_totalValue + _defaultFreq);
        foreach (var key in _list)
        {
            count += _dictionary[key];
            if (weightedValue < count)
                return key;
        }

        // Reached when the value lands in the default slice, when the selector is empty, or when
        // random is 1 and no default weight exists.
        return default(TKey);
    }

    public bool ContainsKey(TKey key)
    {
        return _dictionary.ContainsKey(key);
    }

    public void Add(TKey key, int value)
    {
        if (key == null)
        {
            throw new System.Exception("Null keys not supported.");
        }
        if (value < 0)
        {
            throw new System.Exception("Negative frequency not allowed.");
        }

        // A duplicate key makes Dictionary.Add throw before _list changes, so both collections
        // stay in step.
        _dictionary.Add(key, value);
        _list.Add(key);
        _totalValue += value;
    }

    public void SetDefaultFrequency(int freq)
    {
        _defaultFreq = freq;
    }

    public bool Remove(TKey key)
    {
        if (key == null)
            throw new System.Exception("Key cannot be null");

        // For an absent key, List.Remove just returns false, so removing from _list first is
        // harmless.
        _list.Remove(key);
        if (_dictionary.ContainsKey(key))
        {
            _totalValue -= _dictionary[key];
            _dictionary.Remove(key);

            return true;
        }

        return false;
    }

    public bool TryGetValue(TKey key, out int value)
    {
        return _dictionary.TryGetValue(key, out value);
    }

    public void Add(KeyValuePair<TKey, int> item)
    {
        Add(item.Key, item.Value);
    }

    public void Clear()
    {
        _dictionary.Clear();
        _list.Clear();
        // Unlike removing keys one by one, Clear also resets the default frequency.
        _defaultFreq = 0;
        _totalValue = 0;
    }

    public bool Contains(KeyValuePair<TKey, int> item)
    {
        return ((ICollection<KeyValuePair<TKey, int>>)_dictionary).Contains(item);
    }

    public void CopyTo(KeyValuePair<TKey, int>[] array, int arrayIndex)
    {
        ((ICollection<KeyValuePair<TKey, int>>)_dictionary).CopyTo(array, arrayIndex);
    }

    public bool Remove(KeyValuePair<TKey, int> item)
    {
        // Removes only when both the key and its weight match.
        return Contains(item) && Remove(item.Key);
    }

    public IEnumerator<KeyValuePair<TKey, int>> GetEnumerator()
    {
        // Enumerates the dictionary, not _list, so this order need not match the selection order.
        return _dictionary.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return _dictionary.GetEnumerator();
    }

    public int this[TKey key]
    {
        get
        {
            // A missing non-null key throws KeyNotFoundException from the dictionary.
            if (key == null)
                return _defaultFreq;
            else
                return _dictionary[key];
        }
        set
        {
            if (key == null)
            {
                SetDefaultFrequency(value);
            }
            else
            {
                // Remove then Add moves the key to the end of _list, so changing a weight also
                // shifts which range of random values selects it.
                Remove(key);
                Add(key, value);
            }
        }
    }

    public ICollection<TKey> Keys => _dictionary.Keys;

    public ICollection<int> Values => _dictionary.Values;

    public int Count => _dictionary.Count;

    public bool IsReadOnly => ((IDictionary<TKey, int>)_dictionary).IsReadOnly;
}
