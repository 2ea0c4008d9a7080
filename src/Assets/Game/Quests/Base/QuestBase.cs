/*
 * Holds the progress of one quest and stores it in ObscuredPrefs under a key built from its quest
 * type, as a byte array of numbered properties. Load creates a new quest when nothing is saved and
 * IsCreatable allows it, otherwise it reads the saved state back. Each state change saves at once.
 * Complete grants the reward chosen by GetPotionType, increments Index, clears progress and stamps
 * PrevCompletedDate, which subclasses use in GetNextQuestTime.
 */
namespace Assets.Game.Quests.Base
{
using Assets.Game.Enums;
using Assets.Game.Quests.Base.Enums;
using Assets.Game.Serialization;
using Assets.Game.Tools;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;
public abstract class QuestBase : ISerialize
{
    public const int BaseScoreCount = 200;

    public const byte ThreeHours = 3;

    public const byte SixHours = 6;

    public const byte TenHours = 10;

    public const byte DayHours = 24;

    public const byte ThreeDayHours = 72;

    public const byte FiveDayHours = 120;

    /// <summary>
    /// Индекс выполненных
    /// </summary>
    public int Index;
    public DateTime PrevCompletedDate;
    public bool IsActive;
    public int FromObjectives;
    public int ToObjectives;
    public bool IsExecuted;

    public void Write(PropertyWriter writer)
    {
        // Property ids 0 to 5 must stay matched with Read, or saved data reads into the wrong
        // fields.
        writer.Write((byte)0, Index);
        writer.Write((byte)1, PrevCompletedDate);
        writer.Write((byte)2, IsActive);
        writer.Write((byte)3, FromObjectives);
        writer.Write((byte)4, ToObjectives);
        writer.Write((byte)5, IsExecuted);
    }

    public void Read(PropertyReader reader)
    {
        Index = reader.ReadInt(0);
        PrevCompletedDate = reader.ReadDateTime(1);
        IsActive = reader.ReadBool(2);
        FromObjectives = reader.ReadInt(3);
        ToObjectives = reader.ReadInt(4);
        IsExecuted = reader.ReadBool(5);
    }

    public void Load()
    {
        var data = ObscuredPrefs.GetByteArray(this.GetQuestSaveKey(), (byte)0, 0);

        // An empty array is taken as no saved quest.
        if (data.Length == 0)
        {
            if (IsCreatable())
            {
                CreateNew();
            }
        }
        else
        {
            // Save writes this quest under id 0, so the read uses id 0 with a list holding this
            // instance as the target. A failed read is only logged.
            try
            {
                var reader = new PropertyReader(data);
                var list = new List<QuestBase>();
                list.Add(this);
                reader.ReadListTo(0, list);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }

    public void Save()
    {
        var writer = new PropertyWriter();
        writer.Write<QuestBase>((byte)0, this);
        ObscuredPrefs.SetByteArray(this.GetQuestSaveKey(), writer.ToArray());
        ObscuredPrefs.Save();
    }

    public void Complete()
    {
        // The reward runs before the reset, so subclasses computing it still see the finished
        // quest's Index and objectives.
        this.OnTakeReward();
        this.Index++;
        this.FromObjectives = 0;
        this.ToObjectives = 0;
        this.IsExecuted = false;
        this.IsActive = false;
        this.PrevCompletedDate = DateTime.Now;
        this.Save();
    }

    public void SetFromObjectives(int fromObjectives)
    {
        this.FromObjectives = fromObjectives;
        // Clamps to the target; e.g. ToObjectives 5 and 7 passed in stores 5. The target must be
        // set first.
        this.FromObjectives = Math.Min(this.ToObjectives, this.FromObjectives);
        this.Save();
    }

    public void OnExecuted()
    {
        this.IsExecuted = true;
        this.Save();
    }

    public void CreateNew()
    {
        this.OnCreate();
        this.IsActive = true;
        this.Save();
    }

    public virtual string GetExecuteText()
    {
        return string.Empty; 
    }

    protected string GetObjectives()
    {
        // Shows clamped progress in colour, e.g. 3 of 5 as "3 - 5".
        return string.Format("<color=#DB8D00>{0}</color> - {1}", Math.Min(this.ToObjectives, this.FromObjectives), this.ToObjectives);
    }

    public string GetQuestSaveKey()
    {
        return "SaveQuestData_" + this.GetQuestType();
    }

    public abstract DateTime GetNextQuestTime();

    public abstract SpecState GetPotionType();

    public abstract string GetTitle();

    public abstract string GetText();

    public abstract QuestType GetQuestType();

    public abstract bool IsExecutable();

    public abstract bool IsCompleted();

    public abstract int CalcPoints();

    public virtual bool IsCreatable()
    {
        // A quest becomes creatable once the time from GetNextQuestTime has passed.
        return DateTime.Now >= this.GetNextQuestTime();
    }

    public virtual void OnCreate()
    {

    }

    public virtual void Execute()
    {
        
    }

    protected virtual void OnTakeReward()
    {
        var potionType = this.GetPotionType();

        // None adds quest points, Simple adds a bomb pack, Bomb, Electro and Multy add one of
        // their item; any other kind grants nothing.
        switch (potionType)
        {
            case SpecState.None:
                {
                    QuestPrefs.AppendQuestsPoints(this.CalcPoints());
                }
                break;
            case SpecState.Simple:
                {
                    GamePrefs.AppendBombPack(1);
                }
                break;
            case SpecState.Bomb:
                {
                    GamePrefs.BombCount++;
                }
                break;
            case SpecState.Electro:
                {
                    GamePrefs.ElectroCount++;
                }
                break;
            case SpecState.Multy:
                {
                    GamePrefs.MultyCount++;
                }
                break;
        }
    }
}
}
