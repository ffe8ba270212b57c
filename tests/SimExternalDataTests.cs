/*
 * Builds engine structs directly with EngineHost.New, fills their fields with ANSI strings and
 * plain values, and checks that each managed wrapper reads those fields back. Air entries carry a
 * GCHandle to their own wrapper in scriptedEntity, so the air group wrapper can return those exact
 * wrapper objects. The campaign project tests depend on the shared current-project pointer and on
 * the active scene, and they round-trip data through files in temporary folders or the working
 * directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ScriptManagerWrappers;
using SimExternalData;
using Xunit;

public unsafe class SimExternalDataTests
{
	/// <summary>
	/// Every engine string field in these tests is an sbyte* ANSI string made this way.
	/// </summary>
	static sbyte* S(string s) => EngineHost.Ansi(s);

	/// <summary>
	/// A null name leaves UnitName null, which BoundsAndNullNames uses to check that Name then
	/// reads as null.
	/// </summary>
	static CShipEntry* Ship(string name, int className, int inServiceDate = 0)
	{
		CShipEntry* ship = EngineHost.New<CShipEntry>();
		ship->UnitName = name == null ? null : S(name);
		ship->className = className;
		ship->inServiceDate = inServiceDate;
		return ship;
	}

	// An air group whose slots 0 and 1 hold entries known to their wrappers as the script host does it.
	static CAirGroup* Group(out CAirEntry_Wrap[] wrappers)
	{
		CAirGroup* group = EngineHost.New<CAirGroup>();
		group->groupName = S("VF-3");
		group->startDate = 19420101;
		group->endDate = 19441231;
		group->acRadMax = 350;
		group->EtysNoInGr = 2;
		wrappers = new CAirEntry_Wrap[2];
		for (int i = 0; i < 2; i++)
		{
			CAirEntry* entry = EngineHost.New<CAirEntry>();
			entry->className = S(i == 0 ? "Fighter" : "Scout");
			entry->EtyNo = i + 1;
			entry->plat = EngineHost.New<CPlatform>();
			entry->plat->unitType = EUnitTypeMng.Air;
			wrappers[i] = new CAirEntry_Wrap(entry);
			// Storing a handle to the wrapper in the entry lets group lookups return this same
			// object instead of a new wrapper.
			entry->scriptedEntity = GCHandle.ToIntPtr(GCHandle.Alloc(wrappers[i]));
			((CAirEntry**) group->airEntries)[i] = entry;
		}
		return group;
	}

	[Fact]
	public void ShipEntryReadsNameAndKind()
	{
		var ship = new CShipEntry_Wrap(Ship("Able", 201));
		Assert.Equal("Able", ship.Name);
		Assert.False(ship.IsWarship);
		Assert.True(ship.IsSub);
	}

	[Fact]
	public void NavalbaseListsShipsInServiceByTheDateAndIsDestroyed()
	{
		CNavalbase* navalbase = EngineHost.New<CNavalbase>();
		navalbase->unit = EngineHost.New<CUnit>();
		navalbase->unit->unitModelEntryInfo.UnitName = S("North Harbor");
		navalbase->unit->posWld = new CVector3 { x = 1200, y = 5, z = -300 };
		navalbase->sideMng = EUnitRelSideMng.Enemy;
		// basedShips is a native array of two ship pointers, and basedShipsNo tells the wrapper
		// how many slots to read.
		navalbase->basedShips = (CShipEntry**) Marshal.AllocHGlobal(2 * sizeof(IntPtr));
		navalbase->basedShips[0] = Ship("Able", 5, 19400101);
		navalbase->basedShips[1] = Ship("Baker", 5, 19420604);
		navalbase->basedShipsNo = 2;
		// This wrapper is built by setting InnerPointer to the struct cast to sRefTarget*, with no
		// constructor argument.
		var wrapper = new CNavalbase_Wrap { InnerPointer = (sRefTarget*) navalbase };

		Assert.Equal("North Harbor", wrapper.Name);
		Assert.Equal(EUnitRelSideMng.Enemy, wrapper.RelativeSide);
		// The map position takes x and z and drops the height y, so (1200, 5, -300) becomes (1200,
		// -300).
		Assert.Equal(new System.Drawing.PointF(1200, -300), wrapper.PositionOnMap);
		// In-service dates are yyyymmdd integers, and the time of day is ignored. On 4 June 1942
		// Baker (19420604) is already listed.
		Assert.Equal(new[] { "Able", "Baker" }, wrapper.GetAvailableShips(new DateTime(1942, 6, 4, 13, 5, 0)).Select(s => s.Name));
		// At 23:59 on 3 June Baker is still excluded, and in 1939 neither ship is listed.
		Assert.Equal(new[] { "Able" }, wrapper.GetAvailableShips(new DateTime(1942, 6, 3, 23, 59, 0)).Select(s => s.Name));
		Assert.Empty(wrapper.GetAvailableShips(new DateTime(1939, 12, 31)));
		// Dispose clears InnerPointer to null.
		wrapper.Dispose();
		Assert.True(wrapper.InnerPointer == null);
	}

	[Fact]
	public void AirEntryReadsItsEntry()
	{
		Group(out CAirEntry_Wrap[] entries);
		Assert.Equal("Scout", entries[1].ClassName);
		Assert.Equal(2, entries[1].EntryNumber);
		// The Platform wrapper points at the entry's plat struct, so unitType reads the value set
		// in Group.
		Assert.Equal(EUnitTypeMng.Air, ((CPlatform*) entries[1].Platform.InnerPointer)->unitType);
	}

	[Fact]
	public void AirGroupReadsItsGroupAndFindsItsEntriesWrappers()
	{
		var group = new CAirGroup_Wrap(Group(out CAirEntry_Wrap[] entries));
		Assert.Equal("VF-3", group.Name);
		Assert.Equal(19420101, group.StartDate);
		Assert.Equal(19441231, group.EndDate);
		Assert.Equal(2, group.EntriesNo);
		Assert.Equal(350f, group.AircraftMaxRadius);
		Assert.Same(entries[1], group.GetAirEntry(1));
		Assert.Equal(entries, group.AirEntries);
	}

	[Fact]
	public void AirbaseNamesAndTypesAnEntry()
	{
		Group(out CAirEntry_Wrap[] entries);
		CAirbase* airbase = EngineHost.New<CAirbase>();
		airbase->name = S("East Field");
		airbase->sideMng = EUnitRelSideMng.Friendly;
		var wrapper = new CAirbase_Wrap { InnerPointer = (sRefTarget*) airbase };
		Assert.Equal("East Field", wrapper.Name);
		Assert.Equal(EUnitRelSideMng.Friendly, wrapper.RelativeSide);
		// The display name is the class name, " #", and EtyNo: "Fighter" with EtyNo 1 gives
		// "Fighter #1". A null entry gives null.
		Assert.Equal("Fighter #1", wrapper.GetAirEntryDisplayName(entries[0]));
		Assert.Equal(EUnitTypeMng.Air, wrapper.GetAirEntryUnitType(entries[0]));
		Assert.Null(wrapper.GetAirEntryDisplayName(null));
	}

	[Fact]
	public void CampaignProjectReachesItsFilesAndCampaign()
	{
		// A unique temporary folder keeps the saved ini and campaign files of separate runs apart.
		string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		Directory.CreateDirectory(folder);
		*CCampaignProject.ppCurrent = null;
		WorkingSceneManager.SetActiveScene(null);
		Assert.Null(CCampaignProject_Wrap.GetCampaignProject());

		CCampaignProject* p = EngineHost.New<CCampaignProject>();
		p->groupTypeNamesIniFilename = S(Path.Combine(folder, "names.ini"));
		p->groupTypeDefinitionsIniFilename = S("defs.ini");
		p->campaignFilename = S(Path.Combine(folder, "campaign.txt"));
		*CCampaignProject.ppCurrent = p;
		CCampaignProject_Wrap project = CCampaignProject_Wrap.GetCampaignProject();
		Assert.Equal(Path.Combine(folder, "names.ini"), project.GroupTypeNamesIniFile);
		Assert.Equal("defs.ini", project.GroupTypeDefIniFile);
		// NodeGroupTypes points into the project struct itself, at p->nodeGroupTypes.
		Assert.True(project.NodeGroupTypes.InnerPointer == &p->nodeGroupTypes);
		// Campaign stays null while pCampaign is unset, and also after it is set while no scene is
		// active. It appears only once a scene is active.
		Assert.Null(project.Campaign);
		p->pCampaign = EngineHost.New<CCampaign>();
		Assert.Null(project.Campaign);
		WorkingSceneManager.SetActiveScene("scene");
		Assert.True(project.Campaign.InnerPointer == p->pCampaign);

		project.SetGroupTypesClassRoster();
		// SetGroupTypesClassRoster sets groupTypesClassRosterSet to 1.
		Assert.Equal(1, p->groupTypesClassRosterSet);

		p->nodeGroupTypes.names = S("Patrol\nStrike");
		// Save and then Load restore the names after they are overwritten, while Reload picks up
		// "Escort" written straight into names.ini.
		project.SaveGroupTypes();
		p->nodeGroupTypes.names = S("changed");
		project.LoadGroupTypes();
		Assert.Equal("Patrol\nStrike", new string(p->nodeGroupTypes.names));
		File.WriteAllText(Path.Combine(folder, "names.ini"), "Escort");
		project.ReloadGroupTypes();
		Assert.Equal("Escort", new string(p->nodeGroupTypes.names));

		p->pCampaign->id = S("midway");
		// The campaign id goes through the same save, load and reload cycle, using campaign.txt.
		project.SaveCampaign();
		p->pCampaign->id = S("changed");
		project.LoadCampaign();
		Assert.Equal("midway", new string(p->pCampaign->id));
		File.WriteAllText(Path.Combine(folder, "campaign.txt"), "coral-sea");
		project.ReloadCampaign();
		Assert.Equal("coral-sea", new string(p->pCampaign->id));
	}

	[Fact]
	public void SubtitlesGiveTheLineOfThatMoment()
	{
		// Each line holds a start time, an end time and the text, and the file is written to the
		// working directory.
		File.WriteAllText("subtitles.txt", "0 2.5 Enemy carriers sighted\n3 5 Launch all aircraft\n");
		var project = new CCampaignProject_Wrap(EngineHost.New<CCampaignProject>());
		project.LoadSubtitles("subtitles.txt");
		Assert.Equal("Enemy carriers sighted", project.GetSubtitleText(1));
		Assert.Equal("Launch all aircraft", project.GetSubtitleText(4.5f));
		// At 2.75 no line applies, since it falls between the 0–2.5 and 3–5 ranges, so the result
		// is an empty string. The same holds after ClearSubtitles.
		Assert.Equal("", project.GetSubtitleText(2.75f));
		project.ClearSubtitles();
		Assert.Equal("", project.GetSubtitleText(1));
	}

	[Fact]
	public void CareerHistoryTellsCampaignsApartAndRoundTrips()
	{
		CUserProfileCareerHistory* h = EngineHost.New<CUserProfileCareerHistory>();
		h->CampaignToStart = S("start");
		h->CampaignToProgressTo = S("next");
		h->fileName = S(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".career"));
		var history = new CUserProfileCareerHistory_Wrap(h);
		// Builds a campaign wrapper whose only set field is the given id.
		Func<string, CCampaign_Wrap> campaign = id => { var c = EngineHost.New<CCampaign>(); c->id = S(id); return new CCampaign_Wrap(c); };
		CCampaign_Wrap starting = campaign("start"), next = campaign("next"), played = campaign("played"), other = campaign("other");

		Assert.False(history.HasPlayerStartedAnyCampaign());
		// startedCampaigns is a semicolon-separated list of ids, so "played;old" marks played as
		// started.
		h->startedCampaigns = S("played;old");
		Assert.True(history.HasPlayerStartedAnyCampaign());
		Assert.True(history.HasPlayerStartedCampaign(played));
		Assert.False(history.HasPlayerStartedCampaign(starting));
		Assert.True(history.IsCampaignStartingCampaign(starting));
		Assert.False(history.IsCampaignStartingCampaign(next));
		// A campaign counts as available when it is the starting campaign, the one to progress to,
		// or a started one. Other is none of these, so it is locked.
		Assert.True(history.IsCampaignAvailable(starting) && history.IsCampaignAvailable(next) && history.IsCampaignAvailable(played));
		Assert.False(history.IsCampaignAvailable(other));
		Assert.True(history.IsCampaignLocked(other));
		Assert.False(history.IsCampaignLocked(next));
		Assert.Equal("next", history.CampaignProgressToContinue);
		Assert.Equal("start", history.CampaignIdToStart);

		// The setter stores the flag as the integer 1 in bPlayerCompletedTutorial.
		history.HasCompletedTutorial = true;
		Assert.Equal(1, h->bPlayerCompletedTutorial);
		history.SaveCareerHistory();
		h->CampaignToProgressTo = S("changed");
		h->startedCampaigns = null;
		history.HasCompletedTutorial = false;
		history.LoadCareerHistory();
		Assert.Equal("next", history.CampaignProgressToContinue);
		Assert.True(history.HasPlayerStartedCampaign(played));
		Assert.True(history.HasCompletedTutorial);
	}

	[Fact]
	public void BoundsAndNullNames()
	{
		// IsWarship holds for class numbers 0 to 20 inclusive, and IsSub for 200 to 203. So class
		// 201 in ShipEntryReadsNameAndKind is a sub and not a warship.
		Assert.Equal(new[] { false, true, true, false }, new[] { -1, 0, 20, 21 }.Select(c => new CShipEntry_Wrap(Ship("x", c)).IsWarship));
		Assert.Equal(new[] { false, true, true, false }, new[] { 199, 200, 203, 204 }.Select(c => new CShipEntry_Wrap(Ship("x", c)).IsSub));
		Assert.Null(new CShipEntry_Wrap(Ship(null, 0)).Name);
		// A navalbase fresh from EngineHost.New, with no unit set, reads a null Name.
		Assert.Null(new CNavalbase_Wrap { InnerPointer = (sRefTarget*) EngineHost.New<CNavalbase>() }.Name);
		var history = new CUserProfileCareerHistory_Wrap(EngineHost.New<CUserProfileCareerHistory>());
		Assert.Null(history.CampaignProgressToContinue);
		Assert.Null(history.CampaignIdToStart);

		var group = new CAirGroup_Wrap(Group(out CAirEntry_Wrap[] entries));
		// Indexes outside 0 to EntriesNo-1 return null rather than a wrapper.
		Assert.Null(group.GetAirEntry(-1));
		Assert.Null(group.GetAirEntry(10));
		Assert.Null(group.GetAirEntry(5));
		Assert.Same(entries[0], group.GetAirEntry(0));
	}
}
