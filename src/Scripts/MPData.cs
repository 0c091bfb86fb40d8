/*
 * A serializable value type that holds one MP level's state: level, stored amount, generation
 * rate, upgrade cost and capacity, each behind a plain property with no checks. Assigning an
 * MPData copies all five fields, so setting a property on the copy leaves the original unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public struct MPData {
    /// <summary>
    /// 目前的MP等級
    /// </summary>
    private int currentMPLevel;

    /// <summary>
    /// 目前的存量
    /// </summary>
    private float currentMP;

    /// <summary>
    /// 產能
    /// </summary>
    private double genMPRate;

    /// <summary>
    /// 升級此等級須耗費的魔幣數
    /// </summary>
    private double requireMP;

    /// <summary>
    /// 最大的存量
    /// </summary>
    private double capacity;

    public int CurrentMPLevel {
        get { return this.currentMPLevel; }
        set { this.currentMPLevel = value; }
    }

    /// <summary>
    /// CurrentMP is a float while rate, cost and capacity are doubles, so comparing it with
    /// Capacity widens it to double.
    /// </summary>
    public float CurrentMP {
        get { return this.currentMP; }
        set { this.currentMP = value; }
    }

    public double GenMPRate {
        get { return this.genMPRate; }
        set { this.genMPRate = value; }
    }

    public double RequireMP {
        get { return this.requireMP; }
        set { this.requireMP = value; }
    }

    public double Capacity {
        get { return this.capacity; }
        set { this.capacity = value; }
    }
}
