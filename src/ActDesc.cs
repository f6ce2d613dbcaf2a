/*
 * Serializable description of an act: a list of timed items plus the enums they use. Each item's
 * ActType decides which of its shared fields Act reads when running it. ActActor.Play copies the
 * description before use, and Act writes Done flags and ModifyValues overrides onto that copy.
 */
using System.Collections.Generic;
using UnityEngine;
using Util;

public class ActDesc : MonoBehaviour
{
	//-------------------------------------------------------------
	[System.Serializable]
	public class Effect
	{
		/// <summary>
		/// Key that ModifyValues entries with the same ID use to override Use, Rate, Damage and
		/// Power.
		/// </summary>
		public string					ID;
		public bool					Use					= true;
		public EffectType				Type				= EffectType.Damage;
		public float					Rate				= 100.0f;
		public float					Damage				= 10.0f;
		public float					DuringTime			= 1.0f;
		public float					Power				= 1.0f;
	}

	//-------------------------------------------------------------
	[System.Serializable]
	public class HitPos
	{
		public Vector3					Offset;
		public float					Range;
	}

	//-------------------------------------------------------------
	[System.Serializable]
	public class AttachObjectPos
	{
		public string					Target;
		public Vector3					Offset				= Vector3.zero;
	}

	//-------------------------------------------------------------
	[System.Serializable]
	public class ProjectilePos
	{
		public string					Target;
		public Vector3					Offset;
		public Vector3					Vel;
		public Vector3					Accel;
	}


	//-------------------------------------------------------------
	[System.Serializable]
	public class AttachObjectInfo
	{
		public string					ObjectName;
		public float					DuringTime			= 1.0f;
		public AttachTargetType			AttachTarget		= AttachTargetType.This;
		public bool					LimitForwardOffset	= false;
		public bool					UpdatePosition		= false;
		public bool					UpdateRotation		= false;
		public bool					RemoveWithAction	= false;
		public string					AttachWithAction;

		public List<AttachObjectPos>	Positions			= new List<AttachObjectPos>();
	}

	//-------------------------------------------------------------
	[System.Serializable]
	public class Item
	{
		public bool					Use					= true;
		/// <summary>
		/// Runtime flag set by Act once a one-shot item has fired; a looping Time item clears it on
		/// every item.
		/// </summary>
		public bool					Done;
		/// <summary>
		/// Read by AttachObject and SpawnActor items, which are marked done after firing only when
		/// this is true.
		/// </summary>
		public bool					DoOnce				= true;
		public ActType				Type;
		public ActionType				ActionType			= ActionType.Action;
		public MoveType				MoveType			= MoveType.Speed;
		public string					ID;

		/// <summary>
		/// Meaning depends on Type: the animation state for PlayAnim, the sound for PlaySound, the
		/// act name for PlayAction by name, and the child path for Active.
		/// </summary>
		public string					Name;
		public bool					Check;
		/// <summary>
		/// The ActDesc prefab for PlayAction by Action, or the object that a Target item selects.
		/// </summary>
		public GameObject				Object;
		/// <summary>
		/// Used as the crossfade duration by PlayAnim items.
		/// </summary>
		public float					Range;
		public float					StartTime;
		/// <summary>
		/// A negative EndTime leaves the Move, Rotate, Hit and EndActionAtTarget windows
		/// open-ended.
		/// </summary>
		public float					EndTime;
		public bool					Loop;
		/// <summary>
		/// Read by Time items, which end the act here or, with Loop, restart it; a negative value
		/// disables ending.
		/// </summary>
		public float					EndActionTime;
		public float					NextActionTime;
		public float					Speed;
		/// <summary>
		/// The default multiplier curve is flat at 1, so Speed is used unchanged.
		/// </summary>
		public AnimationCurve			SpeedMulCurve		= new AnimationCurve(new Keyframe(0.0f, 1.0f), new Keyframe(1.0f, 1.0f));
		public AnimationCurve			MoveCurve			= new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f));
		public AnimationCurve			MoveUpCurve			= new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f));
		public bool					UseMoveUp			= false;
		public HitTarget				TargetTeam			= HitTarget.TeamEnemy;
		public bool					HitRemove			= false;
		public string					HitActionName;

		public List<HitPos>				HitPostions			= new List<HitPos>();
		public List<Effect>			Effects				= new List<Effect>();

		public AttachObjectInfo			AttachObject;

		public int						ActorID;
		public Vector3					ActorPos;
		public int						Level = 1;
	}

	//-------------------------------------------------------------
	public enum ActType
	{
		/// <summary>
		/// Values are grouped by hundreds, and Unity stores enums by number, so renumbering changes
		/// the type of items already saved.
		/// </summary>
		None												= 0,
		Remove												= 1,
		Time												= 101,
		PlayAnim											= 201,
		PlaySound											= 202,
		PlayAction											= 203,
		Target												= 301,
		Active												= 302,
		Move												= 401,
		Rotate												= 402,
		EndActionAtTarget									= 403,
		Hit													= 501,
		AttachObject										= 601,
		SpawnActor											= 701,
	}

	public enum ActionType
	{
		Action												= 1,
		Name												= 2,
	}

	public enum EffectType
	{
		Damage												= 101,
		Heal												= 102,
		Stun												= 201,
		Down												= 202,
	}

	public enum MoveType
	{
		Speed												= 1,
		Curve												= 2,
	}


	public enum HitTarget
	{
		Target												= 1,
		Me													= 2,
		TeamEnemy											= 11,
		TeamMy												= 12,
		TeamA												= 13,
		TeamB												= 14,
	}

	public enum AttachTargetType
	{
		This												= 0,
		Target												= 1,
		World												= 2,
	}


	//-------------------------------------------------------------
	public List<Item>						Items					= new List<Item>();
	//-------------------------------------------------------------
}
