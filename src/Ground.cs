/*
 * Holds one farm plot's state, filled from server GroundImpl messages and linked back to its
 * owning Farm. Init copies every field, while UpdateGround copies only the fields the message
 * marks as present. The remaining plant time is stored as an absolute end time. The cash helpers
 * combine the plot's crop id with the CropData looked up through LoadObjectMgr.
 */
using System;
using U2D.Mgrs;

public class Ground
{
    int index;
    bool isPlanting;
    bool canPlant;
    bool isWaitGet;
    /// <summary>
    /// An absolute end time on GlobalFunction.GetTime's clock, not the remaining time sent by the
    /// server.
    /// </summary>
    long plantEndTime;
    int cropId;
    int damageType;
    Farm parent;
    int plantCount;
    bool isBeSteal;
    int fruitNum;

    public Ground(Farm _parent) : base()
    {
        parent = _parent;
    }
    public void Init(GroundImpl impl)
    {
        index = impl.index;
        isPlanting = impl.isPlanting;
        canPlant = impl.canPlant;
        isWaitGet = impl.isWaitGet;
        // plantLeftTime is divided by 1000 using integer division and added to the current time.
        // For example, 90500 adds 90, and any remainder below 1000 is dropped.
        plantEndTime = GlobalFunction.GetTime() + impl.plantLeftTime / 1000;
        cropId = impl.cropId;
        damageType = impl.damageType;
        plantCount = impl.count;
        isBeSteal = impl.isBeSteal;
        fruitNum = impl.fruitNum;
    }

    /// <summary>
    /// Index is never changed here, so a Ground keeps its dictionary key in Farm across updates.
    /// </summary>
    public void UpdateGround(GroundImpl impl)
    {
        if (impl.hasCanPlant())
        {
            canPlant = impl.canPlant;
        }
        if (impl.hasIsPlanting())
        {
            isPlanting = impl.isPlanting;
        }
        if (impl.hasIsWaitGet())
        {
            isWaitGet = impl.isWaitGet;
        }
        if (impl.hasCropId())
        {
            cropId = impl.cropId;
        }
        if (impl.hasCount())
        {
            plantCount = impl.count;
        }
        if (impl.hasPlantLeftTime())
        {
            plantEndTime = GlobalFunction.GetTime() + impl.plantLeftTime / 1000;
        }

        if (impl.hasDamageType())
        {
            damageType = impl.damageType;
        }
        if(impl.hasIsBeSteal())
        {
            isBeSteal = impl.isBeSteal;
        }
        if(impl.hasFruitNum())
        {
            fruitNum = impl.fruitNum;
        }
        
    }

    /// <summary>
    /// Full harvest value: FruitNumber × SellCash from the crop data, for example 10 × 5 = 50.
    /// Returns 0 when no CropData exists for cropId.
    /// </summary>
    public int GetMaxFruitCash()
    {
        CropData cropInfo = LoadObjectMgr.Instance.GetObjectData<CropData>(cropId);
        if (cropInfo == null)
        {
            return 0;
        }
        return cropInfo.FruitNumber * cropInfo.SellCash;
    }
    /// <summary>
    /// Uses the plot's current fruitNum instead of the configured FruitNumber. For example,
    /// fruitNum 6 with SellCash 5 gives 30. Returns 0 when the crop data is missing.
    /// </summary>
    public int GetCurFruitCash()
    {
        CropData cropInfo = LoadObjectMgr.Instance.GetObjectData<CropData>(cropId);
        if (cropInfo == null)
        {
            return 0;
        }
        return fruitNum * cropInfo.SellCash;
    }
    public Farm GetParent()
    {
        return parent;
    }
    public bool CanPlant
    {
        get
        {
            return canPlant;
        }
        set
        {
            canPlant = value;
        }
    }
    public bool IsPlanting
    {
        get
        {
            return isPlanting;
        }
        set
        {
            isPlanting = value;
        }
    }
    public bool IsWaitGet
    {
        get
        {
            return isWaitGet;
        }
        set
        {
            isWaitGet = value;
        }
    }
    public int PlantCount
    {
        get
        {
            return plantCount;
        }
        set
        {
            plantCount = value;
        }
    }
    public int Index
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
        }
    }
    public int CropId
    {
        get
        {
            return cropId;
        }
        set
        {
            cropId = value;
        }
    }
    public int DamageType
    {
        get
        {
            return damageType;
        }
        set
        {
            damageType = value;
        }
    }
    public long PlantEndTime
    {
        get
        {
            return plantEndTime;
        }
    }
    public bool IsBeSteal
    {
        get
        {
            return isBeSteal;
        }
    }
    public int FruitNum
    {
        get
        {
            return fruitNum;
        }
    }
}
