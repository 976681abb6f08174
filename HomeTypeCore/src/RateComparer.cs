/*
 * Orders HoleData items by their rate field so a sort puts them lowest first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HomeTypeCore;

namespace HomeTypeCore
{
    public class RateComparer : IComparer<HoleData>
    {

        public int Compare(HoleData x, HoleData y)
        {
            return x.rate.CompareTo(y.rate);   //按从低到高排序
        }
    }
}
