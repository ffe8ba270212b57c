/*
 * Fills native memory with a naval base and its ships, an air group with two entries, an airbase,
 * a campaign project and a career history. It wraps each one and prints the wrappers' answers.
 * Finally it looks up the wrapper type whose NativeClassIDAttribute carries id 1050 and creates it
 * over a zeroed block.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using ScriptManagerWrappers;
using SimExternalData;

// The script host's part: it builds a small world in the engine stand-in, hands each native object to its
// wrapper, and prints what the wrappers answer for the date given (yyyy-mm-dd).
static unsafe class Program
{
	static CShipEntry* Ship(string name, int className, int inServiceDate)
	{
		// New returns zeroed memory, so fields not set here stay 0 or null.
		CShipEntry* ship = EngineHost.New<CShipEntry>();
		ship->UnitName = EngineHost.Ansi(name);
		ship->className = className;
		ship->inServiceDate = inServiceDate;
		return ship;
	}

	static CAirEntry_Wrap AirEntry(CAirGroup* group, int slot, string className, EUnitTypeMng unitType)
	{
		CAirEntry* entry = EngineHost.New<CAirEntry>();
		entry->className = EngineHost.Ansi(className);
		// Entries are numbered from 1, so slot 0 is shown as "Fighter #1".
		entry->EtyNo = slot + 1;
		entry->plat = EngineHost.New<CPlatform>();
		entry->plat->unitType = unitType;
		var wrapper = new CAirEntry_Wrap(entry);
		// The wrapper's GCHandle goes into the entry's scripted-entity part, so the wrapper can be
		// found from the native entry. The handle also keeps the wrapper alive.
		entry->scriptedEntity = GCHandle.ToIntPtr(GCHandle.Alloc(wrapper));
		((CAirEntry**) group->airEntries)[slot] = entry;
		// The group has ten slots, each long holding one entry pointer. EtysNoInGr counts them as
		// they are filled from slot 0.
		group->EtysNoInGr++;
		return wrapper;
	}

	static void Main(string[] args)
	{
		// The default is 1942-06-04 13:05. Text that DateTime.Parse cannot read throws
		// FormatException.
		DateTime date = args.Length > 0 ? DateTime.Parse(args[0]) : new DateTime(1942, 6, 4, 13, 5, 0);

		CNavalbase* navalbase = EngineHost.New<CNavalbase>();
		navalbase->unit = EngineHost.New<CUnit>();
		navalbase->unit->unitModelEntryInfo.UnitName = EngineHost.Ansi("North Harbor");
		navalbase->unit->posWld = new CVector3 { x = 1200, y = 5, z = -300 };
		navalbase->sideMng = EUnitRelSideMng.Friendly;
		navalbase->basedShips = (CShipEntry**) Marshal.AllocHGlobal(3 * sizeof(IntPtr));
		// UpdateAvailableShips keeps a ship whose inServiceDate is on or before the yyyymmdd date
		// it gets. For 19420604 the destroyer and the submarine pass, and the tanker (19430301)
		// does not.
		navalbase->basedShips[0] = Ship("Destroyer Able", 5, 19400101);
		navalbase->basedShips[1] = Ship("Submarine Baker", 201, 19420601);
		navalbase->basedShips[2] = Ship("Tanker Charlie", 40, 19430301);
		navalbase->basedShipsNo = 3;
		var wNavalbase = new CNavalbase_Wrap { InnerPointer = (sRefTarget*) navalbase };

		CAirGroup* group = EngineHost.New<CAirGroup>();
		group->groupName = EngineHost.Ansi("Fighting Squadron 3");
		group->startDate = 19420101;
		group->endDate = 19441231;
		group->acRadMax = 350;
		AirEntry(group, 0, "Fighter", EUnitTypeMng.Air);
		AirEntry(group, 1, "Scout", EUnitTypeMng.Air);
		var wGroup = new CAirGroup_Wrap(group);

		CAirbase* airbase = EngineHost.New<CAirbase>();
		airbase->name = EngineHost.Ansi("East Field");
		airbase->sideMng = EUnitRelSideMng.Friendly;
		var wAirbase = new CAirbase_Wrap { InnerPointer = (sRefTarget*) airbase };

		CCampaignProject* project = EngineHost.New<CCampaignProject>();
		project->groupTypeNamesIniFilename = EngineHost.Ansi("GroupTypeNames.ini");
		project->groupTypeDefinitionsIniFilename = EngineHost.Ansi("GroupTypeDefs.ini");
		project->pCampaign = EngineHost.New<CCampaign>();
		project->pCampaign->id = EngineHost.Ansi("midway");
		*CCampaignProject.ppCurrent = project;
		WorkingSceneManager.SetActiveScene("mission");

		CUserProfileCareerHistory* history = EngineHost.New<CUserProfileCareerHistory>();
		history->CampaignToStart = EngineHost.Ansi("coral-sea");
		history->CampaignToProgressTo = EngineHost.Ansi("midway");
		var wHistory = new CUserProfileCareerHistory_Wrap(history);

		Console.WriteLine("Date: {0:yyyy-MM-dd HH:mm}", date);
		Console.WriteLine("Naval base {0} ({1}) at {2}", wNavalbase.Name, wNavalbase.RelativeSide, wNavalbase.PositionOnMap);
		foreach (CShipEntry_Wrap ship in wNavalbase.GetAvailableShips(date))
			Console.WriteLine("  available: {0} warship={1} sub={2}", ship.Name, ship.IsWarship, ship.IsSub);
		Console.WriteLine("Air group {0}, {1} to {2}, {3} entries, radius {4}", wGroup.Name, wGroup.StartDate,
			wGroup.EndDate, wGroup.EntriesNo, wGroup.AircraftMaxRadius);
		foreach (CAirEntry_Wrap entry in wGroup.AirEntries)
			Console.WriteLine("  at {0}: {1} ({2})", wAirbase.Name, wAirbase.GetAirEntryDisplayName(entry),
				wAirbase.GetAirEntryUnitType(entry));

		CCampaignProject_Wrap wProject = CCampaignProject_Wrap.GetCampaignProject();
		CCampaign_Wrap campaign = wProject.Campaign;
		// With the default data the campaign id "midway" equals CampaignToProgressTo, so it is
		// available and not locked. startedCampaigns is null, so the campaign counts as not
		// started.
		Console.WriteLine("Campaign project {0}: campaign started={1} available={2} locked={3}",
			wProject.GroupTypeNamesIniFile, wHistory.HasPlayerStartedCampaign(campaign),
			wHistory.IsCampaignAvailable(campaign), wHistory.IsCampaignLocked(campaign));

		// First throws InvalidOperationException if no type carries id 1050. CreateInstance then
		// needs a public parameterless constructor.
		Type type = typeof(RefTargetWrapper).Assembly.GetTypes().First(t => t.GetCustomAttributes(typeof(NativeClassIDAttribute), false)
			.Cast<NativeClassIDAttribute>().Any(a => a.ClassID == 1050));
		var item = (RefTargetWrapper) Activator.CreateInstance(type);
		// Eight zeroed bytes hold the 4-byte classID header.
		item.InnerPointer = (sRefTarget*) EngineHost.New<long>();
		item.InnerPointer->classID = 1050;
		Console.WriteLine("Class 1050: {0}", type.Name);
	}
}
