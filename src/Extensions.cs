using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Small helpers on lists, ranges, colours and objects, seen from every namespace.
/// </summary>
public static class Extensions
{
    #region Lists

    /// <summary>
    /// A random item, or the default value when the list is empty.
    /// </summary>
    public static T RandomItem<T>(this IList<T> _list)
    {
        return _list.Count == 0 ? default : _list[UnityEngine.Random.Range(0, _list.Count)];
    }

    public static T LastItem<T>(this IList<T> _list)
    {
        return _list[_list.Count - 1];
    }

    public static void AddIfNotContains<T>(this List<T> _list, T _item)
    {
        if (!_list.Contains(_item))
        {
            _list.Add(_item);
        }
    }

    public static void RemoveIfContains<T>(this List<T> _list, T _item)
    {
        _list.Remove(_item);
    }

    #endregion

    #region Ranges

    /// <summary>
    /// A random value between x and y.
    /// </summary>
    public static float Random(this Vector2 _range)
    {
        return UnityEngine.Random.Range(_range.x, _range.y);
    }

    /// <summary>
    /// Whether the value lies between x and y, both included.
    /// </summary>
    public static bool Contain(this Vector2 _range, float _value)
    {
        return _value >= _range.x && _value <= _range.y;
    }

    #endregion

    #region Colors

    public static Color WithAlpha(this Color _color, float _alpha)
    {
        return new Color(_color.r, _color.g, _color.b, _alpha);
    }

    /// <summary>
    /// The colour of _rgb with the alpha of _color.
    /// </summary>
    public static Color WithColor(this Color _color, Color _rgb)
    {
        return new Color(_rgb.r, _rgb.g, _rgb.b, _color.a);
    }

    #endregion

    #region Objects

    public static void SetLayer(this GameObject _gameObject, int _layer, bool _recursive)
    {
        _gameObject.layer = _layer;
        if (_recursive)
        {
            for (int i = 0; i < _gameObject.transform.childCount; i++)
            {
                _gameObject.transform.GetChild(i).gameObject.SetLayer(_layer, true);
            }
        }
    }

    /// <summary>
    /// Adds to _target a component of the same class as _source, with the same field values.
    /// </summary>
    public static Component CopyMonoBehaviour(this MonoBehaviour _source, GameObject _target)
    {
        System.Type type = _source.GetType();
        Component copy = _target.AddComponent(type);
        for (; type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                field.SetValue(copy, field.GetValue(_source));
            }
        }
        return copy;
    }

    #endregion
}
