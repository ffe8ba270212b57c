// Stand-in for the game engine, a host these machines lack: its native objects and functions, the current
// campaign project slot, the scene manager and the mission terrain view. It is not rebuilt, only enough of it
// for the wrappers, the map view control, the examples and the tests to run; all it answers is computed from
// what it is given.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

public enum EUnitRelSideMng { Neutral, Friendly, Enemy }

public enum EUnitTypeMng { None, Air, Sea, Sub, Land }

/// <summary>What the host does for the engine: native memory and strings.</summary>
public static unsafe class EngineHost
{
	/// <summary>A zeroed native T.</summary>
	public static T* New<T>() where T : unmanaged
	{
		T* p = (T*) Marshal.AllocHGlobal(sizeof(T));
		*p = default(T);
		return p;
	}

	/// <summary>An ANSI copy of the string in native memory; null stays null.</summary>
	public static sbyte* Ansi(string s)
	{
		return (sbyte*) Marshal.StringToHGlobalAnsi(s);
	}

	internal static string Text(sbyte* p)
	{
		return p != null ? new string(p) : null;
	}

	/// <summary>Frees the string in the slot and puts a copy of s there.</summary>
	internal static sbyte* Set(ref sbyte* slot, string s)
	{
		Marshal.FreeHGlobal((IntPtr) slot);
		return slot = Ansi(s);
	}
}

public unsafe struct CShipEntry
{
	public sbyte* UnitName;
	public int className;
	public int inServiceDate;
}

public unsafe struct CUnitModelEntryInfo
{
	public sbyte* UnitName;
}

public struct CVector3
{
	public float x, y, z;
}

public struct CUnit
{
	public CUnitModelEntryInfo unitModelEntryInfo;
	public CVector3 posWld;
}

public unsafe struct CNavalbase
{
	public CUnit* unit;
	public EUnitRelSideMng sideMng;
	public CShipEntry** basedShips;
	public int basedShipsNo;
	public CShipEntry** availableShips;
	public int shipsNo;

	public static CUnit* GetUnit(CNavalbase* b)
	{
		return b->unit;
	}

	public static void Destroy(CNavalbase* b)
	{
		Marshal.FreeHGlobal((IntPtr) b->availableShips);
		Marshal.FreeHGlobal((IntPtr) b);
	}

	/// <summary>The ships based here in service on or before date (yyyymmdd); time (hhmm) changes nothing.</summary>
	public static void UpdateAvailableShips(CNavalbase* b, int date, int time)
	{
		Marshal.FreeHGlobal((IntPtr) b->availableShips);
		b->availableShips = (CShipEntry**) Marshal.AllocHGlobal(sizeof(IntPtr) * (b->basedShipsNo + 1));
		b->shipsNo = 0;
		for (int i = 0; i < b->basedShipsNo; i++)
			if (b->basedShips[i]->inServiceDate <= date)
				b->availableShips[b->shipsNo++] = b->basedShips[i];
	}
}

public struct CPlatform
{
	public EUnitTypeMng unitType;
}

/// <summary>The ref-target part sits at byte 8, the scripted-entity part (the wrapper's GCHandle) at byte 52.</summary>
[StructLayout(LayoutKind.Explicit)]
public unsafe struct CAirEntry
{
	[FieldOffset(8)] public uint classID;
	[FieldOffset(16)] public sbyte* className;
	[FieldOffset(24)] public CPlatform* plat;
	[FieldOffset(32)] public int EtyNo;
	[FieldOffset(52)] public IntPtr scriptedEntity;
}

public unsafe struct CAirGroup
{
	public sbyte* groupName;
	public int startDate, endDate, EtysNoInGr;
	public float acRadMax;
	public fixed long airEntries[10];
}

public unsafe struct CAirbase
{
	public sbyte* name;
	public EUnitRelSideMng sideMng;
	public sbyte* displayName;

	public static sbyte* GetName(CAirbase* b)
	{
		return b->name;
	}

	/// <summary>"class name #entry number"; null for a null entry.</summary>
	public static sbyte* GetAirEntryDisplayName(CAirbase* b, CAirEntry* e)
	{
		return e == null ? null : EngineHost.Set(ref b->displayName, EngineHost.Text(e->className) + " #" + e->EtyNo);
	}

	public static EUnitTypeMng GetAirEntryUnitType(CAirbase* b, CAirEntry* e)
	{
		return e == null || e->plat == null ? EUnitTypeMng.None : e->plat->unitType;
	}
}

public unsafe struct CCampaign
{
	public sbyte* id;
}

public unsafe struct CNodeGroupTypes
{
	public sbyte* names;
}

public unsafe struct CCampaignProject
{
	/// <summary>The engine's global slot holding the current project.</summary>
	public static readonly CCampaignProject** ppCurrent = (CCampaignProject**) EngineHost.New<IntPtr>();

	public sbyte* groupTypeNamesIniFilename, groupTypeDefinitionsIniFilename, campaignFilename;
	public CNodeGroupTypes nodeGroupTypes;
	public CCampaign* pCampaign;
	public byte groupTypesClassRosterSet;
	public sbyte* subtitles, subtitleText;

	public static void SetGroupTypesClassRoster(CCampaignProject* p)
	{
		p->groupTypesClassRosterSet = 1;
	}

	public static void LoadGroupTypes(CCampaignProject* p)
	{
		EngineHost.Set(ref p->nodeGroupTypes.names, File.ReadAllText(EngineHost.Text(p->groupTypeNamesIniFilename)));
	}

	public static void SaveGroupTypes(CCampaignProject* p)
	{
		File.WriteAllText(EngineHost.Text(p->groupTypeNamesIniFilename), EngineHost.Text(p->nodeGroupTypes.names));
	}

	public static void ReloadGroupTypes(CCampaignProject* p)
	{
		LoadGroupTypes(p);
	}

	public static void LoadCampaign(CCampaignProject* p)
	{
		EngineHost.Set(ref p->pCampaign->id, File.ReadAllText(EngineHost.Text(p->campaignFilename)));
	}

	public static void SaveCampaign(CCampaignProject* p)
	{
		File.WriteAllText(EngineHost.Text(p->campaignFilename), EngineHost.Text(p->pCampaign->id));
	}

	public static void ReloadCampaign(CCampaignProject* p)
	{
		LoadCampaign(p);
	}

	/// <summary>Lines "start end text", in seconds, from that file in the working folder.</summary>
	public static void LoadSubtitles(CCampaignProject* p, sbyte* fileName)
	{
		EngineHost.Set(ref p->subtitles, File.ReadAllText(EngineHost.Text(fileName)));
	}

	public static void ClearSubtitles(CCampaignProject* p)
	{
		EngineHost.Set(ref p->subtitles, null);
	}

	/// <summary>The text of the line covering that second, else "".</summary>
	public static sbyte* GetSubtitleText(CCampaignProject* p, float seconds)
	{
		string text = (EngineHost.Text(p->subtitles) ?? "").Split('\n')
			.Select(line => line.Trim().Split(new[] { ' ' }, 3))
			.Where(f => f.Length == 3 && float.Parse(f[0]) <= seconds && seconds < float.Parse(f[1]))
			.Select(f => f[2]).FirstOrDefault();
		return EngineHost.Set(ref p->subtitleText, text ?? "");
	}
}

/// <summary>startedCampaigns: the ids of the campaigns the player started, separated by ';'.</summary>
public unsafe struct CUserProfileCareerHistory
{
	public sbyte* CampaignToProgressTo, CampaignToStart, startedCampaigns, fileName;
	public byte bPlayerCompletedTutorial;

	public static bool IsCampaignStartingCampaign(CUserProfileCareerHistory* h, CCampaign* c)
	{
		return EngineHost.Text(c->id) == EngineHost.Text(h->CampaignToStart);
	}

	public static bool HasPlayerStartedCampaign(CUserProfileCareerHistory* h, CCampaign* c)
	{
		return (EngineHost.Text(h->startedCampaigns) ?? "").Split(';').Contains(EngineHost.Text(c->id));
	}

	public static bool HasPlayerStartedAnyCampaign(CUserProfileCareerHistory* h)
	{
		return !string.IsNullOrEmpty(EngineHost.Text(h->startedCampaigns));
	}

	public static bool IsCampaignAvailable(CUserProfileCareerHistory* h, CCampaign* c)
	{
		return IsCampaignStartingCampaign(h, c) || EngineHost.Text(c->id) == EngineHost.Text(h->CampaignToProgressTo)
			|| HasPlayerStartedCampaign(h, c);
	}

	public static bool IsCampaignLocked(CUserProfileCareerHistory* h, CCampaign* c)
	{
		return !IsCampaignAvailable(h, c);
	}

	public static void SaveCareerHistory(CUserProfileCareerHistory* h)
	{
		File.WriteAllLines(EngineHost.Text(h->fileName), new[] { EngineHost.Text(h->CampaignToProgressTo),
			EngineHost.Text(h->CampaignToStart), EngineHost.Text(h->startedCampaigns), h->bPlayerCompletedTutorial.ToString() });
	}

	/// <summary>An empty line in the file reads as no value.</summary>
	public static void LoadCareerHistory(CUserProfileCareerHistory* h)
	{
		string[] lines = File.ReadAllLines(EngineHost.Text(h->fileName)).Select(l => l.Length > 0 ? l : null).ToArray();
		EngineHost.Set(ref h->CampaignToProgressTo, lines[0]);
		EngineHost.Set(ref h->CampaignToStart, lines[1]);
		EngineHost.Set(ref h->startedCampaigns, lines[2]);
		h->bPlayerCompletedTutorial = byte.Parse(lines[3]);
	}
}

public static class WorkingSceneManager
{
	private static object activeScene;

	public static object GetActiveScene()
	{
		return activeScene;
	}

	/// <summary>The host sets the scene it works on; null for none.</summary>
	public static void SetActiveScene(object scene)
	{
		activeScene = scene;
	}
}
