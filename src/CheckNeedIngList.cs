/*
 * Plain holder that pairs a dish with ingredient counts and a list of ints.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckNeedIngList {

    public Dish dish;
    public int totalIngNumber = 0;
    public int needIngNumber  = 0;
    public List<int> needList = new List<int>();
}
