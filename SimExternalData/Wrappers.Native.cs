/*
 * Gives each script wrapper a typed pointer view and static Native* calls into the engine. Most
 * views are plain casts of the inherited pointer. CAirEntry_Wrap shifts the pointer by 8 bytes,
 * and CCampaignProject_Wrap keeps the address of the engine's current-project slot rather than a
 * project. The last three classes take their pointer through the constructor.
 */
using ScriptManagerWrappers;

namespace SimExternalData
{
	// The typed native pointers stand over pRefTarget, so a wrapper given its object through InnerPointer
	// and one built with a pointer reads the same target. The Native* members call the engine.

	public partial class CShipEntry_Wrap
	{
		private unsafe CShipEntry* m_pShipEntry
		{
			get { return (CShipEntry*) pRefTarget; }
			set { pRefTarget = (sRefTarget*) value; }
		}
	}

	public partial class CNavalbase_Wrap
	{
		private unsafe CNavalbase* m_pNavalbase
		{
			get { return (CNavalbase*) pRefTarget; }
			set { pRefTarget = (sRefTarget*) value; }
		}

		private static unsafe void NativeDestroy (CNavalbase* pNavalbase) { CNavalbase.Destroy(pNavalbase); }
		private static unsafe CUnit* NativeGetUnit (CNavalbase* pNavalbase) { return CNavalbase.GetUnit(pNavalbase); }
		/// <summary>
		/// The engine rebuilds availableShips and shipsNo from the based ships with inServiceDate
		/// (yyyymmdd) on or before date. The previous list is freed, and time is not used.
		/// </summary>
		private static unsafe void NativeUpdateAvailableShips (CNavalbase* pNavalbase, int date, int time) { CNavalbase.UpdateAvailableShips(pNavalbase, date, time); }
	}

	public partial class CAirEntry_Wrap
	{
		// The ref-target part sits 8 bytes into the CAirEntry; a null pointer stays null both ways.
		private unsafe CAirEntry* m_pAirEntry
		{
			// Worked through: an entry at address A is stored as A + 8, where its classID sits,
			// and is read back as A.
			get { return pRefTarget != null ? (CAirEntry*) ((byte*) pRefTarget - 8) : null; }
			set { pRefTarget = value != null ? (sRefTarget*) ((byte*) value + 8) : null; }
		}
	}

	public partial class CAirGroup_Wrap
	{
		private unsafe CAirGroup* m_pAirGroup
		{
			get { return (CAirGroup*) pRefTarget; }
			set { pRefTarget = (sRefTarget*) value; }
		}
	}

	public partial class CAirbase_Wrap
	{
		private unsafe CAirbase* m_pAirbase
		{
			get { return (CAirbase*) pRefTarget; }
			set { pRefTarget = (sRefTarget*) value; }
		}

		private static unsafe sbyte* NativeGetName (CAirbase* pAirbase) { return CAirbase.GetName(pAirbase); }
		/// <summary>
		/// The text lives in the airbase's displayName buffer, which the next call frees and
		/// replaces, so copy it first. A null entry gives null.
		/// </summary>
		private static unsafe sbyte* NativeGetAirEntryDisplayName (CAirbase* pAirbase, CAirEntry* pAirEntry) { return CAirbase.GetAirEntryDisplayName(pAirbase, pAirEntry); }
		private static unsafe EUnitTypeMng NativeGetAirEntryUnitType (CAirbase* pAirbase, CAirEntry* pAirEntry) { return CAirbase.GetAirEntryUnitType(pAirbase, pAirEntry); }
	}

	public partial class CCampaignProject_Wrap
	{
		/// <summary>
		/// This is the address of the slot, read once. Dereferencing it gives whichever project is
		/// in the slot at that moment, so a project put there later is still seen.
		/// </summary>
		private static readonly unsafe CCampaignProject** ppCampaignProject = CCampaignProject.ppCurrent;

		private unsafe CCampaignProject* m_pProject
		{
			get { return (CCampaignProject*) pRefTarget; }
			set { pRefTarget = (sRefTarget*) value; }
		}

		private static unsafe void NativeSetGroupTypesClassRoster (CCampaignProject* pProject) { CCampaignProject.SetGroupTypesClassRoster(pProject); }
		private static unsafe void NativeLoadGroupTypes (CCampaignProject* pProject) { CCampaignProject.LoadGroupTypes(pProject); }
		private static unsafe void NativeSaveGroupTypes (CCampaignProject* pProject) { CCampaignProject.SaveGroupTypes(pProject); }
		private static unsafe void NativeReloadGroupTypes (CCampaignProject* pProject) { CCampaignProject.ReloadGroupTypes(pProject); }
		private static unsafe void NativeLoadCampaign (CCampaignProject* pProject) { CCampaignProject.LoadCampaign(pProject); }
		private static unsafe void NativeSaveCampaign (CCampaignProject* pProject) { CCampaignProject.SaveCampaign(pProject); }
		private static unsafe void NativeReloadCampaign (CCampaignProject* pProject) { CCampaignProject.ReloadCampaign(pProject); }
		private static unsafe void NativeLoadSubtitles (CCampaignProject* pProject, sbyte* fileName) { CCampaignProject.LoadSubtitles(pProject, fileName); }
		private static unsafe void NativeClearSubtitles (CCampaignProject* pProject) { CCampaignProject.ClearSubtitles(pProject); }
		/// <summary>
		/// The engine returns the text of the first line "start end text" with start &lt;= seconds
		/// &lt; end, otherwise an empty string. For example, "1.5 4 Hi" gives "Hi" at 2 seconds and
		/// "" at 4. The result sits in a buffer that the next call replaces.
		/// </summary>
		private static unsafe sbyte* NativeGetSubtitleText (CCampaignProject* pProject, float seconds) { return CCampaignProject.GetSubtitleText(pProject, seconds); }
	}

	public partial class CUserProfileCareerHistory_Wrap
	{
		private unsafe CUserProfileCareerHistory* m_pUserProfileCareerHistory
		{
			get { return (CUserProfileCareerHistory*) pRefTarget; }
			set { pRefTarget = (sRefTarget*) value; }
		}

		private static unsafe bool NativeIsCampaignAvailable (CUserProfileCareerHistory* pHistory, CCampaign* pCampaign) { return CUserProfileCareerHistory.IsCampaignAvailable(pHistory, pCampaign); }
		/// <summary>
		/// Locked is the negation of available. A campaign is available when its id equals
		/// CampaignToStart or CampaignToProgressTo, or appears in the ';'-separated
		/// startedCampaigns.
		/// </summary>
		private static unsafe bool NativeIsCampaignLocked (CUserProfileCareerHistory* pHistory, CCampaign* pCampaign) { return CUserProfileCareerHistory.IsCampaignLocked(pHistory, pCampaign); }
		private static unsafe bool NativeIsCampaignStartingCampaign (CUserProfileCareerHistory* pHistory, CCampaign* pCampaign) { return CUserProfileCareerHistory.IsCampaignStartingCampaign(pHistory, pCampaign); }
		private static unsafe bool NativeHasPlayerStartedAnyCampaign (CUserProfileCareerHistory* pHistory) { return CUserProfileCareerHistory.HasPlayerStartedAnyCampaign(pHistory); }
		private static unsafe bool NativeHasPlayerStartedCampaign (CUserProfileCareerHistory* pHistory, CCampaign* pCampaign) { return CUserProfileCareerHistory.HasPlayerStartedCampaign(pHistory, pCampaign); }
		private static unsafe void NativeSaveCareerHistory (CUserProfileCareerHistory* pHistory) { CUserProfileCareerHistory.SaveCareerHistory(pHistory); }
		private static unsafe void NativeLoadCareerHistory (CUserProfileCareerHistory* pHistory) { CUserProfileCareerHistory.LoadCareerHistory(pHistory); }
	}

	public class CCampaign_Wrap : RefTargetWrapper
	{
		public unsafe CCampaign_Wrap (CCampaign* pCampaign)
			: base()
		{
			// returnVal becomes true only after the pointer is stored, so the finally block
			// disposes the base, which clears pRefTarget, just when that step threw.
			bool returnVal = false;
			try
			{
				this.m_pCampaign = pCampaign;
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
		/// This view is internal, not private, so other code in this assembly can take the raw
		/// CCampaign pointer.
		/// </summary>
		internal unsafe CCampaign* m_pCampaign
		{
			get { return (CCampaign*) pRefTarget; }
			set { pRefTarget = (sRefTarget*) value; }
		}
	}

	public class CPlatform_Wrap : RefTargetWrapper
	{
		public unsafe CPlatform_Wrap (CPlatform* pPlatform)
			: base()
		{
			bool returnVal = false;
			try
			{
				// InnerPointer stores into pRefTarget, the same field the typed views read.
				this.InnerPointer = (sRefTarget*) pPlatform;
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
	}

	public class CNodeGroupTypes_Wrap : RefTargetWrapper
	{
		public unsafe CNodeGroupTypes_Wrap (CNodeGroupTypes* pNodeGroupTypes)
			: base()
		{
			bool returnVal = false;
			try
			{
				this.InnerPointer = (sRefTarget*) pNodeGroupTypes;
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
	}
}
