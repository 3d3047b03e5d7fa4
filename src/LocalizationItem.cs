/*
 * Serializable pair of a lookup key and its localized text.
 */
using System;

[Serializable]
public class LocalizationItem
{
    public string key;
    public string value;
}
