/*
 * Managed wrappers over native game data: each class holds a raw pointer to a native struct and
 * either reads its fields directly or passes the pointer to Native* functions. Every constructor
 * takes a pointer or sets it to null, and runs base disposal if the assignment throws. A naval
 * base asks native code to refresh its ship list for a packed game date and time, then wraps each
 * listed ship. Air groups find their entry wrappers through GCHandleUtils at an address 52 bytes
 * into each native entry, and the airbase gets a native entry back by subtracting 8 from a
 * wrapper's InnerPointer. The campaign project is reached through the static pointer-to-pointer
 * ppCampaignProject.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Reflection;
using ScriptManagerWrappers;

namespace SimExternalData
{
	[DefaultMember("Item")]
	[NativeClassIDAttribute(864547861u, "CShipEntry::CLASSID")]
	public partial class CShipEntry_Wrap : RefTargetWrapper
	{
		/// <summary>
		/// Stores the native ship pointer as given, with no null check.
		/// </summary>
		public unsafe CShipEntry_Wrap (CShipEntry* pShip)
			: base()
		{
			// returnVal becomes true only after the assignment, so the finally block disposes the
			// base only when an exception escapes the constructor; every constructor below uses
			// the same pattern.
			bool returnVal = false;
			try
			{
				this.m_pShipEntry = pShip;
				returnVal = true;
			}
			finally
			{
				if (!returnVal)
				{
					base.Dispose(true);
				}
				
			}
		}
		
		/// <summary>
		/// Leaves m_pShipEntry null, so the properties below, which dereference it, can only be
		/// used once it has been set.
		/// </summary>
		public unsafe CShipEntry_Wrap ()
			: base()
		{
			bool returnVal = false;
			try
			{
				this.m_pShipEntry = null;
				returnVal = true;
			}
			finally
			{
				if (!returnVal)
				{
					base.Dispose(true);
				}
				
			}
		}
		
		
		public override unsafe string Name
		{
			get
			{
				sbyte* name = m_pShipEntry->UnitName;
				// A null UnitName gives null rather than an empty string; otherwise the bytes are
				// read up to the terminating zero.
				return (name != null) ? new string(name) : null;
			}
		}

		public unsafe bool IsWarship
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result;
				// The unsigned compare accepts className 0 to 20: 20 gives true, 21 gives false,
				// and a negative value becomes a huge uint and gives false.
				if ((uint) m_pShipEntry->className > 20u)
				{
					result = false;
				}
				else
				{
					result = true;
				}
				return result;
			}
		}
		
		public unsafe bool IsSub
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result;
				// Subtracting 200 and then comparing unsigned tests 200 to 203 in one step: 203
				// gives 3, which is true; 199 gives -1, which becomes 0xFFFFFFFF and is false.
				if ((uint) ((int) m_pShipEntry->className - 200) > 3u)
				{
					result = false;
				}
				else
				{
					result = true;
				}
				return result;
			}
		}
		
	}

	[DefaultMember("Item")]
	[NativeClassIDAttribute(553063960u, "CNavalbase::CLASSID")]
	public partial class CNavalbase_Wrap : RefTargetWrapper
	{
		public unsafe CNavalbase_Wrap ()
			: base()
		{
			bool returnVal = false;
			try
			{
				this.m_pNavalbase = null;
				returnVal = true;
			}
			finally
			{
				if (!returnVal)
				{
					base.Dispose(true);
				}
				
			}
		}
		
		/// <summary>
		/// Frees the native naval base through NativeDestroy only when the pointer is non-null;
		/// Dispose(true) calls it.
		/// </summary>
		private unsafe void DestroyMe ()
		{
			CNavalbase* navalbase = m_pNavalbase;
			if (navalbase!=null)
			{
				NativeDestroy(navalbase);
			}
		}
		
		public override unsafe string Name
		{
			get
			{
				string result = null;
				
				// The name comes from the owning CUnit; a null unit or a null name gives null.
				CUnit* unit = NativeGetUnit(m_pNavalbase);
				if (unit!=null)
				{
					sbyte* name = unit->unitModelEntryInfo.UnitName;
					if (name != null)
					{
						result = new string(name);
					}
				}
				return result;
			}
		}
		
		
		public virtual unsafe EUnitRelSideMng RelativeSide
		{
			get
			{
				return m_pNavalbase->sideMng;
			}
		}
		
		public virtual unsafe System.Drawing.PointF PositionOnMap
		{
			get
			{
				CUnit* unit = NativeGetUnit(m_pNavalbase);
				// World x and z become map x and y; the world y coordinate is not used.
				return new System.Drawing.PointF((float) unit->posWld.x, (float) unit->posWld.z);
			}
		}
		
		public unsafe CShipEntry_Wrap[] GetAvailableShips (DateTime CurrentGameTime)
		{
			int i;
			
			int minute = CurrentGameTime.Minute;
			int hour = CurrentGameTime.Hour;
			int day = CurrentGameTime.Day;
			int month = CurrentGameTime.Month;
			int year = CurrentGameTime.Year;
			// Packs the date as yyyymmdd and the time as hhmm, so year Y, month 11, day 5 at 14:05
			// gives Y*10000+1105 and 1405.
			NativeUpdateAvailableShips(m_pNavalbase, ((year * 100) + month) * 100 + day, hour * 100 + minute);
			// The count is read after the update, so the array matches the refreshed list; a count
			// of 0 gives an empty array.
			int shipsNo = m_pNavalbase->shipsNo;
			CShipEntry_Wrap[] returnVal = new CShipEntry_Wrap[shipsNo];
			i = 0;
			if (0 < shipsNo)
			{
				do
				{
					// availableShips is an array of pointers, and each call builds a new wrapper
					// around each slot's pointer.
					CShipEntry** shipSlot = m_pNavalbase->availableShips + i;
					returnVal[i] = new CShipEntry_Wrap(*shipSlot);
					++i;
				}
				while (i < shipsNo);
			}
			
			return returnVal;
		}
		
		/// <summary>
		/// Explicit disposal destroys the native naval base before the base class, and the finally
		/// block still disposes the base if DestroyMe throws; Dispose(false) skips DestroyMe.
		/// </summary>
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					DestroyMe();
				}
				finally
				{
					base.Dispose(true);
				}
				
			}
			else
			{
				base.Dispose(false);
			}
		}
		
	}

	[DefaultMember("Item")]
	[NativeClassIDAttribute(232983548u, "CAirEntry::CLASSID")]
	public partial class CAirEntry_Wrap : RefTargetWrapper
	{
		public unsafe CAirEntry_Wrap (CAirEntry* pAirEntry)
			: base()
		{
			bool returnVal = false;
			try
			{
				this.m_pAirEntry = pAirEntry;
				returnVal = true;
			}
			finally
			{
				if (!returnVal)
				{
					base.Dispose(true);
				}
				
			}
		}
		
		public unsafe CAirEntry_Wrap ()
			: base()
		{
			bool returnVal = false;
			try
			{
				this.m_pAirEntry = null;
				returnVal = true;
			}
			finally
			{
				if (!returnVal)
				{
					base.Dispose(true);
				}
				
			}
		}
		
		public unsafe string ClassName
		{
			get
			{
				// className is converted with no null check, so m_pAirEntry must already be set.
				return new string(m_pAirEntry->className);
			}
		}
		
		public unsafe int EntryNumber
		{
			get
			{
				return m_pAirEntry->EtyNo;
			}
		}
		
		public unsafe CPlatform_Wrap Platform
		{
			get
			{
				// Each access builds a new CPlatform_Wrap around the entry's plat pointer.
				return new CPlatform_Wrap(m_pAirEntry->plat);
			}
		}
		
	}

	[DefaultMember("Item")]
	[NativeClassIDAttribute(476556908u, "CAirGroup::CLASSID")]
	public partial class CAirGroup_Wrap : RefTargetWrapper
	{
		public unsafe CAirGroup_Wrap (CAirGroup* pAirGroup)
			: base()
		{
			bool returnVal = false;
			try
			{
				this.m_pAirGroup = pAirGroup;
				returnVal = true;
			}
			finally
			{
				if (!returnVal)
				{
					base.Dispose(true);
				}
				
			}
		}
		
		public unsafe CAirGroup_Wrap ()
			: base()
		{
			bool returnVal = false;
			try
			{
				this.m_pAirGroup = null;
				returnVal = true;
			}
			finally
			{
				if (!returnVal)
				{
					base.Dispose(true);
				}
				
			}
		}
		
		public override unsafe string Name
		{
			get
			{
				return new string(m_pAirGroup->groupName);
			}
		}
		
		public unsafe int StartDate
		{
			get
			{
				return m_pAirGroup->startDate;
			}
		}
		
		public unsafe int EndDate
		{
			get
			{
				return m_pAirGroup->endDate;
			}
		}
		
		public unsafe int EntriesNo
		{
			get
			{
				return m_pAirGroup->EtysNoInGr;
			}
		}
		
		public unsafe float AircraftMaxRadius
		{
			get
			{
				return m_pAirGroup->acRadMax;
			}
		}
		
		
		/// <summary>
		/// The unsigned compare accepts indexes 0 to 9, and a negative index wraps to a large value
		/// and returns null; the bound is the fixed 10 slots, not EtysNoInGr.
		/// </summary>
		public unsafe CAirEntry_Wrap GetAirEntry (int iIndex)
		{
			if ((uint) iIndex <= 9u)
			{
				long entry = (long) ((CAirEntry**) m_pAirGroup->airEntries)[iIndex];
				long scriptedEntity;
				if (entry != 0)
				{
					// A non-null entry's address is offset by 52 bytes before the wrapper lookup,
					// and an empty slot passes 0.
					scriptedEntity = entry + 52;
				}
				else
				{
					scriptedEntity = 0;
				}
				
				// The wrapper comes from GCHandleUtils, not from a new instance.
				return GCHandleUtils<CAirEntry_Wrap>.GetWrapperForScriptedEntity(scriptedEntity);
			}
			
			return null;
		}

		public unsafe CAirEntry_Wrap[] AirEntries
		{
			get
			{
				int i;
				
				CAirGroup* group = m_pAirGroup;
				int entriesNo = group->EtysNoInGr;
				// The array is sized from the count read once, while the loop condition re-reads
				// m_pAirGroup->EtysNoInGr on each pass.
				CAirEntry_Wrap[] returnVal = new CAirEntry_Wrap[entriesNo];
				i = 0;
				if (0 < entriesNo)
				{
					CAirEntry** entrySlot = (CAirEntry**) group->airEntries;
					do
					{
						// Each slot is read as a long, so slots are taken to be 8 bytes wide, and
						// entrySlot steps one pointer at a time.
						long entry = *(long*) entrySlot;
						long scriptedEntity;
						if (entry != 0)
						{
							scriptedEntity = entry + 52;
						}
						else
						{
							scriptedEntity = 0;
						}
						returnVal[i] = GCHandleUtils<CAirEntry_Wrap>.GetWrapperForScriptedEntity(scriptedEntity);
						++i;
						++entrySlot;
						group = m_pAirGroup;
					}
					while (i < group->EtysNoInGr);
				}
				
				return returnVal;
			}
		}
	}

	[NativeClassIDAttribute(935219697u, "CAirbase::CLASSID")]
	[DefaultMember("Item")]
	public partial class CAirbase_Wrap : RefTargetWrapper
	{
		public unsafe CAirbase_Wrap ()
			: base()
		{
			bool returnVal = false;
			try
			{
				this.m_pAirbase = null;
				returnVal = true;
			}
			finally
			{
				if (!returnVal)
				{
					base.Dispose(true);
				}
				
			}
		}
		
		public override unsafe string Name
		{
			get
			{
				sbyte* name = NativeGetName(m_pAirbase);
				return (name != null) ? new string(name) : null;
			}
		}
		
		public virtual unsafe EUnitRelSideMng RelativeSide
		{
			get
			{
				return m_pAirbase->sideMng;
			}
		}
		
		
		public unsafe string GetAirEntryDisplayName (CAirEntry_Wrap airentry)
		{
			CAirEntry* ae;
			
			if (airentry != null)
			{
				sRefTarget* refTarget = airentry.InnerPointer;
				if (refTarget != null)
				{
					// InnerPointer is taken to point 8 bytes past the start of the CAirEntry, so
					// subtracting 8 recovers the native entry; a null wrapper or a null inner
					// pointer passes null to the native call.
					ae = (CAirEntry*) ((byte*) refTarget - 8);
				}
				else
				{
					ae = null;
				}
			}
			else
			{
				ae = null;
			}
			sbyte* displayName = NativeGetAirEntryDisplayName(m_pAirbase, ae);
			// A null display name from native code becomes null.
			return (displayName != null) ? new string(displayName) : null;
		}
		
		public unsafe EUnitTypeMng GetAirEntryUnitType (CAirEntry_Wrap airentry)
		{
			CAirEntry* ae;
			
			if (airentry != null)
			{
				sRefTarget* refTarget = airentry.InnerPointer;
				if (refTarget != null)
				{
					// The same wrapper-to-native conversion as in GetAirEntryDisplayName.
					ae = (CAirEntry*) ((byte*) refTarget - 8);
				}
				else
				{
					ae = null;
				}
			}
			else
			{
				ae = null;
			}
			return NativeGetAirEntryUnitType(m_pAirbase, ae);
			
		}
		
	}

	[NativeClassIDAttribute(629011699u, "CCampaignProject::CLASSID")]
	[DefaultMember("Item")]
	public partial class CCampaignProject_Wrap : RefTargetWrapper
	{
		public unsafe CCampaignProject_Wrap (CCampaignProject* pCampaignProject)
			: base()
		{
			bool returnVal = false;
			try
			{
				m_pProject = pCampaignProject;
				returnVal = true;
			}
			finally
			{
				if (!returnVal)
				{
					base.Dispose(true);
				}
				
			}
		}
		
		public unsafe CCampaignProject_Wrap ()
			: base()
		{
			bool returnVal = false;
			try
			{
				m_pProject = null;
				returnVal = true;
			}
			finally
			{
				if (!returnVal)
				{
					base.Dispose(true);
				}
				
			}
		}
		
		public unsafe string GroupTypeNamesIniFile
		{
			get
			{
				return new string(m_pProject->groupTypeNamesIniFilename);
			}
		}
		
		public unsafe string GroupTypeDefIniFile
		{
			get
			{
				return new string(m_pProject->groupTypeDefinitionsIniFilename);
			}
		}
		
		public unsafe CNodeGroupTypes_Wrap NodeGroupTypes
		{
			get
			{
				// Passes the address of nodeGroupTypes inside the project, so the new wrapper
				// points into the project's own memory.
				return new CNodeGroupTypes_Wrap(&m_pProject->nodeGroupTypes);
			}
		}
		
		public unsafe CCampaign_Wrap Campaign
		{
			get
			{
				CCampaign_Wrap returnVal;
				
				// Returns null unless the project pointer, its campaign pointer and the active
				// scene are all non-null.
				if (m_pProject != null && m_pProject->pCampaign != null && WorkingSceneManager.GetActiveScene() != null)
				{
					returnVal = new CCampaign_Wrap(m_pProject->pCampaign);
				}
				else
				{
					returnVal = null;
				}
				
				return returnVal;
			}
		}
		
		public unsafe void SetGroupTypesClassRoster ()
		{
			// Uses the global *ppCampaignProject instead of m_pProject, so it acts on the current
			// global project whatever this wrapper holds.
			NativeSetGroupTypesClassRoster(*ppCampaignProject);
		}
		
		/// <summary>
		/// This and the following load, save and reload methods pass m_pProject straight to their
		/// native counterparts.
		/// </summary>
		public unsafe void LoadGroupTypes ()
		{
			NativeLoadGroupTypes(m_pProject);
		}
		
		public unsafe void SaveGroupTypes ()
		{
			NativeSaveGroupTypes(m_pProject);
		}
		
		public unsafe void ReloadGroupTypes ()
		{
			NativeReloadGroupTypes(m_pProject);
		}
		
		public unsafe void LoadCampaign ()
		{
			NativeLoadCampaign(m_pProject);
		}
		
		public unsafe void SaveCampaign ()
		{
			NativeSaveCampaign(m_pProject);
		}
		
		public unsafe void ReloadCampaign ()
		{
			NativeReloadCampaign(m_pProject);
		}

		[Description("just the file name, not the folder")]
		public unsafe void LoadSubtitles(string FileName)
		{
			// FileName is converted to a char pointer by Utils.GetCharStarFromString before the
			// native call.
			NativeLoadSubtitles(m_pProject, Utils.GetCharStarFromString(FileName));
		}

		public unsafe void ClearSubtitles()
		{
			NativeClearSubtitles(m_pProject);
		}

		[Description("The subtitle line of text for that moment in time")]
		public unsafe string GetSubtitleText(float seconds)
		{
			// The native pointer for the given time in seconds is converted to a managed string.
			return new string(NativeGetSubtitleText(m_pProject, seconds));
		}

		/// <summary>
		/// Wraps the current global project in a new wrapper, or returns null when the global
		/// pointer is null.
		/// </summary>
		public static unsafe CCampaignProject_Wrap GetCampaignProject () 
		{
            CCampaignProject_Wrap returnValue;
            if (*ppCampaignProject != null)
            {
                returnValue = new CCampaignProject_Wrap(*ppCampaignProject);
            }
            else
            {
                returnValue = null;
            }

            return returnValue;
		}
		
	}

	[DefaultMember("Item")]
	[NativeClassIDAttribute(19655719u, "CUserProfileCareerHistory::CLASSID")]
	public partial class CUserProfileCareerHistory_Wrap : RefTargetWrapper
	{
		public unsafe CUserProfileCareerHistory_Wrap (CUserProfileCareerHistory* pUserProfileCareerHistory)
			: base()
		{
			bool returnVal = false;
			try
			{
				this.m_pUserProfileCareerHistory = pUserProfileCareerHistory;
				returnVal = true;
			}
			finally
			{
				if (!returnVal)
				{
					base.Dispose(true);
				}
				
			}
		}
		
		public unsafe CUserProfileCareerHistory_Wrap ()
			: base()
		{
			bool returnVal = false;
			try
			{
				this.m_pUserProfileCareerHistory = null;
				returnVal = true;
			}
			finally
			{
				if (!returnVal)
				{
					base.Dispose(true);
				}
				
			}
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsCampaignAvailable (CCampaign_Wrap wCampaign)
		{
			// wCampaign must not be null, since reading its m_pCampaign field would throw
			// NullReferenceException; the other campaign checks below share this rule.
			return NativeIsCampaignAvailable(m_pUserProfileCareerHistory, wCampaign.m_pCampaign);
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsCampaignLocked (CCampaign_Wrap wCampaign)
		{
			return NativeIsCampaignLocked(m_pUserProfileCareerHistory, wCampaign.m_pCampaign);
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsCampaignStartingCampaign (CCampaign_Wrap wCampaign)
		{
			return NativeIsCampaignStartingCampaign(m_pUserProfileCareerHistory, wCampaign.m_pCampaign);
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool HasPlayerStartedAnyCampaign ()
		{
			return NativeHasPlayerStartedAnyCampaign(m_pUserProfileCareerHistory);
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool HasPlayerStartedCampaign (CCampaign_Wrap wCampaign)
		{
			return NativeHasPlayerStartedCampaign(m_pUserProfileCareerHistory, wCampaign.m_pCampaign);
		}
		
		public unsafe void SaveCareerHistory ()
		{
			NativeSaveCareerHistory(m_pUserProfileCareerHistory);
		}
		
		public unsafe void LoadCareerHistory ()
		{
			NativeLoadCareerHistory(m_pUserProfileCareerHistory);
		}

		public unsafe string CampaignProgressToContinue
		{
			get
			{
				sbyte* campaign = m_pUserProfileCareerHistory->CampaignToProgressTo;
				return (campaign != null) ? new string(campaign) : null;
			}
		}
		
		public unsafe string CampaignIdToStart
		{
			get
			{
				sbyte* campaign = m_pUserProfileCareerHistory->CampaignToStart;
				return (campaign != null) ? new string(campaign) : null;
			}
		}
		
		public unsafe bool HasCompletedTutorial
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// The flag is stored as a byte: any nonzero value reads true, and the setter
				// writes 1 or 0.
				return m_pUserProfileCareerHistory->bPlayerCompletedTutorial != 0;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_pUserProfileCareerHistory->bPlayerCompletedTutorial = (byte) (value ? 1 : 0);
			}
		}
		
	}
}
