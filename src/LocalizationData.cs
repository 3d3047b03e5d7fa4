/*
 * Serializable container holding the array of localization key/value items.
 */
using System;

[Serializable]
public class LocalizationData
{
    public LocalizationItem[] items;
}
