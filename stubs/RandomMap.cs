// Stand-in for the Age of Empires Online random map engine: not the game's code. It keeps what a
// map script asks of the engine (its log, triggers, areas and placed units) so that it can be printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

/// <summary>
/// Records each engine call instead of acting on it: most calls append a line to Log, and trigger
/// calls add conditions or effects to whichever trigger CreateTrigger or SwitchToTrigger last
/// selected, so one of those must come first. The constructor makes the newest instance Current, so
/// the object types write their units and log lines into the map made last. VariableGet turns the
/// quest's text values into the requested type with the invariant culture, and gives the default
/// when a name is absent.
/// </summary>
public abstract class RandomMap
{
    #region Member data

    // The running map, for the object types (ObjectDef, Grouping) that the script creates.
    internal static RandomMap Current;

    public Dictionary<string, string> Variables = new Dictionary<string, string>();
    public List<string> Log = new List<string>();
    public List<Trigger> Triggers = new List<Trigger>();
    public Dictionary<string, Area> Areas = new Dictionary<string, Area>();
    public float MapSizeX;
    public float MapSizeZ;
    public List<(string Type, int Player, float X, float Z)> Units = new List<(string Type, int Player, float X, float Z)>();
    public string region = "";
    public Random Random = new Random();

    private Trigger m_CurrentTrigger;

    #endregion

    protected RandomMap()
    {
        Current = this;
    }

    public abstract void Main();

    #region Variables and log

    public T VariableGet<T>(string name, T defaultValue)
    {
        string value;
        if (!Variables.TryGetValue(name, out value))
        {
            return defaultValue;
        }
        return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }

    public int GetPlayerCiv(int player)
    {
        return VariableGet("Player" + player + "Civ", 0);
    }

    public bool IsPlayerHuman(int player)
    {
        return VariableGet("Player" + player + "Human", false);
    }

    public void SetStatusText(string text, float progress)
    {
        Log.Add("SetStatusText: " + text + " (" + progress.ToString(CultureInfo.InvariantCulture) + ")");
    }

    public void Info(string text)
    {
        Log.Add("Info: " + text);
    }

    public void SetSkipBeautify(bool skip)
    {
        Log.Add("SetSkipBeautify: " + skip);
    }

    public void PlaceExternalObjects(Class objectClass, int player)
    {
        Log.Add("PlaceExternalObjects: class " + objectClass.Name + ", player " + player);
    }

    public void ReplaceProtoUnit(string from, string to)
    {
        Log.Add("ReplaceProtoUnit: " + from + " -> " + to);
    }

    #endregion

    #region Map

    public void GetTerrain(string name)
    {
        region = name;
        Log.Add("GetTerrain: " + name);
    }

    // The stand-in's own scenario format: lines "size X Z" and "area NAME X Z RADIUS", in meters.
    public void InitializeFromScenario(string file)
    {
        foreach (string line in File.ReadAllLines(file))
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 3 && words[0] == "size")
            {
                MapSizeX = float.Parse(words[1], CultureInfo.InvariantCulture);
                MapSizeZ = float.Parse(words[2], CultureInfo.InvariantCulture);
            }
            else if (words.Length == 5 && words[0] == "area")
            {
                Areas[words[1]] = new Area(words[1], float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture), float.Parse(words[4], CultureInfo.InvariantCulture));
            }
        }
        Log.Add("InitializeFromScenario: " + file);
    }

    public Area FindArea(string name)
    {
        Area area;
        return Areas.TryGetValue(name, out area) ? area : null;
    }

    public float XMetersToFraction(float meters)
    {
        return meters / MapSizeX;
    }

    public float ZMetersToFraction(float meters)
    {
        return meters / MapSizeZ;
    }

    public string GetTriggerLocationString(float x, float z)
    {
        return x.ToString(CultureInfo.InvariantCulture) + ",0," + z.ToString(CultureInfo.InvariantCulture);
    }

    public void GetUnitPosition(int unitId, out float x, out float z)
    {
        bool placed = unitId >= 0 && unitId < Units.Count;
        x = placed ? Units[unitId].X : -1.0f;
        z = placed ? Units[unitId].Z : -1.0f;
    }

    public int RandInt(int min, int max)
    {
        return Random.Next(min, max + 1);
    }

    #endregion

    #region Triggers

    public int CreateTrigger(string name, bool active, bool runImmediately)
    {
        return CreateTrigger(name, active, runImmediately, false, 0, false, false);
    }

    public int CreateTrigger(string name, bool active, bool runImmediately, bool loop, int priority, bool flag1, bool flag2)
    {
        m_CurrentTrigger = new Trigger { Name = name, Active = active, RunImmediately = runImmediately, Loop = loop, Priority = priority, Flags = new[] { flag1, flag2 } };
        Triggers.Add(m_CurrentTrigger);
        return Triggers.Count - 1;
    }

    public void SwitchToTrigger(int triggerId)
    {
        m_CurrentTrigger = Triggers[triggerId];
    }

    public void SetTriggerPriority(int priority)
    {
        m_CurrentTrigger.Priority = priority;
    }

    public void SetTriggerRunImmediately(bool runImmediately)
    {
        m_CurrentTrigger.RunImmediately = runImmediately;
    }

    public void SetTriggerEffectParamInt(string name, int value, bool add)
    {
        m_CurrentTrigger.Effects.Last().Params[name] = value;
    }

    private void AddPart(List<TriggerPart> parts, string name, params (string Name, object Value)[] parameters)
    {
        TriggerPart part = new TriggerPart { Name = name };
        foreach ((string Name, object Value) parameter in parameters)
        {
            part.Params[parameter.Name] = parameter.Value;
        }
        parts.Add(part);
    }

    public void TriggerCondition_ArmyDistanceToPoint(int player, int armyId, string location, string op, float distance)
    {
        AddPart(m_CurrentTrigger.Conditions, "ArmyDistanceToPoint", ("PlayerID", player), ("ArmyID", armyId), ("Location", location), ("Op", op), ("Distance", distance));
    }

    public void TriggerCondition_ArmyOwned(int player, int armyId, int owner)
    {
        AddPart(m_CurrentTrigger.Conditions, "ArmyOwned", ("PlayerID", player), ("ArmyID", armyId), ("Owner", owner));
    }

    public void TriggerCondition_PlayerPopulation(int player, string op, int count)
    {
        AddPart(m_CurrentTrigger.Conditions, "PlayerPopulation", ("PlayerID", player), ("Op", op), ("Count", count));
    }

    public void TriggerCondition_PlayerUnitCount(int player, string protoUnit, string op, int count)
    {
        AddPart(m_CurrentTrigger.Conditions, "PlayerUnitCount", ("PlayerID", player), ("ProtoUnit", protoUnit), ("Op", op), ("Count", count));
    }

    public void TriggerCondition_QuestVarCheck(string varName, string op, int value)
    {
        AddPart(m_CurrentTrigger.Conditions, "QuestVarCheck", ("QuestVar", varName), ("Op", op), ("Value", value));
    }

    public void TriggerCondition_Timer(float seconds)
    {
        AddPart(m_CurrentTrigger.Conditions, "Timer", ("Seconds", seconds));
    }

    public void TriggerEffect_ArmyDeploy(int player, int armyId, string protoUnit, string location, int count, string option)
    {
        AddPart(m_CurrentTrigger.Effects, "ArmyDeploy", ("PlayerID", player), ("ArmyID", armyId), ("ProtoUnit", protoUnit), ("Location", location), ("Count", count), ("Option", option));
    }

    public void TriggerEffect_ArmyMove(int player, int armyId, string location, string option, int eventId = -1)
    {
        AddPart(m_CurrentTrigger.Effects, "ArmyMove", ("PlayerID", player), ("ArmyID", armyId), ("Location", location), ("Option", option), ("EventID", eventId));
    }

    public void TriggerEffect_DisableAllCivTech(int player)
    {
        AddPart(m_CurrentTrigger.Effects, "DisableAllCivTech", ("PlayerID", player));
    }

    public void TriggerEffect_FireEvent(int eventId)
    {
        AddPart(m_CurrentTrigger.Effects, "FireEvent", ("EventID", eventId));
    }

    public void TriggerEffect_ForbidAllUnits(int player)
    {
        AddPart(m_CurrentTrigger.Effects, "ForbidAllUnits", ("PlayerID", player));
    }

    public void TriggerEffect_ModifyProtounit(int player, string protoUnit, ModifyProtoUnitFields field, float value, string mode)
    {
        AddPart(m_CurrentTrigger.Effects, "ModifyProtounit", ("PlayerID", player), ("ProtoUnit", protoUnit), ("Field", field), ("Value", value), ("Mode", mode));
    }

    public void TriggerEffect_QuestVarModify(string varName, string op, int value)
    {
        AddPart(m_CurrentTrigger.Effects, "QuestVarModify", ("QuestVar", varName), ("Op", op), ("Value", value));
    }

    public void TriggerEffect_QuestVarSet(string varName, int value)
    {
        AddPart(m_CurrentTrigger.Effects, "QuestVarSet", ("QuestVar", varName), ("Value", value));
    }

    public void TriggerEffect_SetTechStatus(int player, int techId, int status)
    {
        AddPart(m_CurrentTrigger.Effects, "SetTechStatus", ("PlayerID", player), ("TechID", techId), ("Status", status));
    }

    public void TriggerEffect_UnforbidUnit(int player, string protoUnit)
    {
        AddPart(m_CurrentTrigger.Effects, "UnforbidUnit", ("PlayerID", player), ("ProtoUnit", protoUnit));
    }

    #endregion
}

public class Trigger
{
    public string Name;
    public bool Active;
    public bool RunImmediately;
    public bool Loop;
    public int Priority;
    public bool[] Flags;
    public List<TriggerPart> Conditions = new List<TriggerPart>();
    public List<TriggerPart> Effects = new List<TriggerPart>();
}

// One condition or effect of a trigger, with its named parameters.
public class TriggerPart
{
    public string Name;
    public OrderedDictionary<string, object> Params = new OrderedDictionary<string, object>();

    public override string ToString()
    {
        return Name + "(" + string.Join(", ", Params.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture))) + ")";
    }
}
