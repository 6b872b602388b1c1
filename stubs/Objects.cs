// Stand-in for the Age of Empires Online random map engine: not the game's code. The object types
// that a map script creates; they reach the running map through RandomMap.Current.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

// An area of the scenario: a circle, in meters.
public class Area
{
    public string Name;
    public float X;
    public float Z;
    public float Radius;

    public Area(string name, float x, float z, float radius)
    {
        Name = name;
        X = x;
        Z = z;
        Radius = radius;
    }
}

public class Class
{
    public string Name;

    public Class(string name)
    {
        Name = name;
    }
}

public class Constraint
{
    public string Name;

    public Constraint(string name)
    {
        Name = name;
    }
}

// Keeps a placed object at least Distance from the edge of Area.
public class EdgeDistanceConstraint : Constraint
{
    public Area Area;
    public float Distance;

    public EdgeDistanceConstraint(string name, Area area, float distance) : base(name)
    {
        Area = area;
        Distance = distance;
    }
}

// The map makes one but never places anything against it: the stand-in keeps only its name.
public class ClassDistanceConstraint : Constraint
{
    public ClassDistanceConstraint(string name, Class objectClass, float distance) : base(name)
    {
    }
}

public class ObjectDef
{
    public string Name;
    public List<(string Type, int Count)> Items = new List<(string Type, int Count)>();
    public List<Constraint> Constraints = new List<Constraint>();
    private List<int> m_PlacedUnits = new List<int>();

    public ObjectDef(string name)
    {
        Name = name;
    }

    // The stand-in places each unit on its own point: clusterDistance is not used.
    public void AddItem(string type, int count, int clusterDistance)
    {
        Items.Add((type, count));
    }

    public void AddConstraint(Constraint constraint)
    {
        Constraints.Add(constraint);
    }

    // Places every item timesToPlace times, each at a random point of the area that keeps the edge distances asked for it.
    public void PlaceInArea(int player, Area area, int timesToPlace)
    {
        RandomMap map = RandomMap.Current;
        float maxRadius = area.Radius;
        foreach (Constraint constraint in Constraints)
        {
            EdgeDistanceConstraint edge = constraint as EdgeDistanceConstraint;
            if (edge != null && edge.Area == area)
            {
                maxRadius = Math.Min(maxRadius, area.Radius - edge.Distance);
            }
        }
        if (maxRadius < 0.0f)
        {
            return;
        }
        for (int time = 0; time < timesToPlace; time++)
        {
            foreach ((string Type, int Count) item in Items)
            {
                for (int unit = 0; unit < item.Count; unit++)
                {
                    double angle = map.Random.NextDouble() * 2.0 * Math.PI;
                    double distance = maxRadius * Math.Sqrt(map.Random.NextDouble());
                    map.Units.Add((item.Type, player, area.X + (float)(distance * Math.Cos(angle)), area.Z + (float)(distance * Math.Sin(angle))));
                    m_PlacedUnits.Add(map.Units.Count - 1);
                }
            }
        }
    }

    public int GetUnitPlacedOfPlayer(int player)
    {
        return m_PlacedUnits.Where(id => RandomMap.Current.Units[id].Player == player).DefaultIfEmpty(-1).First();
    }
}

public enum GroupingRotationType
{
    GroupingRotationTypeRandom
}

public class Grouping
{
    public string Name;
    public string GroupingName;
    public bool PlaceOffMapOK;
    public float MinDistance;
    public float MaxDistance;
    public GroupingRotationType? RotationType;
    public bool RotateUnitOrientations;

    public Grouping(string name, string groupingName)
    {
        Name = name;
        GroupingName = groupingName;
    }

    public void SetGroupingPlaceOffMapOK(bool placeOffMapOK)
    {
        PlaceOffMapOK = placeOffMapOK;
    }

    public void SetMinDistance(float distance)
    {
        MinDistance = distance;
    }

    public void SetMaxDistance(float distance)
    {
        MaxDistance = distance;
    }

    public void SetRotationType(GroupingRotationType rotationType)
    {
        RotationType = rotationType;
    }

    public void SetRotateUnitOrientations(bool rotate)
    {
        RotateUnitOrientations = rotate;
    }

    // The position is in fractions of the map's size.
    public void PlaceAtLoc(int player, float fractionX, float fractionZ, int timesToPlace)
    {
        for (int time = 0; time < timesToPlace; time++)
        {
            RandomMap.Current.Log.Add("PlaceAtLoc: " + Name + ", grouping " + GroupingName + ", player " + player + ", at " + fractionX.ToString(CultureInfo.InvariantCulture) + "," + fractionZ.ToString(CultureInfo.InvariantCulture) + ", rotation " + (RotationType.HasValue ? RotationType.ToString() : "none"));
        }
    }
}

public enum ModifyProtoUnitFields
{
    PopCapAddition
}

public class Vector<T>
{
    public T X;
    public T Z;

    public Vector(T x, T z)
    {
        X = x;
        Z = z;
    }
}

public class TerrainData
{
}

public class TerrainPickerRegionType
{
}

public class AnimalCollective
{
}
