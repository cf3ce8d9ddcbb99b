/*
 * Queues combat visuals into chained sequences. Each SkillEffectNode takes the parallel sequence
 * returned by SeqMgr.Instance.StartNewParSeq() when it is built. Every fluent method adds one
 * entry under an owner id and returns the same node. Skill effects are stored as SkillAction
 * entries built from a Hashtable of named keys, sounds as ActionSound, anger and life numbers as
 * ShowNumber, and round counters as RoundNum. The nested ExecuteNode types finish inside a single
 * Running call, while ChangeRoundNum changes a round counter at once, outside any sequence.
 */
using UnityEngine;
using System.Collections;
using U2D.ViewModel.ViewMgrs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.DesignPattern;
using U2D.Mgrs;
using tk2dxNS;

public class SkillEffectMgr : BaseMgrSingleton< SkillEffectMgr >
{
	/// <summary>
	/// Removes a sprite when its turn in the sequence comes. The name constructor looks the sprite
	/// up when the node is built, not when it runs, so a sprite that does not exist yet at that
	/// point is never found.
	/// </summary>
	private class DestroyMagic : ExecuteNode
	{
		private U2DBaseSprite magic = null;

		public DestroyMagic( string magicName )
		{
			magic = tk2dx.FindSprite<U2DBaseSprite>( magicName );
		}
		
		public DestroyMagic( U2DBaseSprite magic )
		{
			this.magic = magic;
		}
		
		public override void Running()
		{
			if( null != magic )
			{
				tk2dx.DestroyObject( magic );
			}
			
			// Both flags are set whether or not a sprite was found, so the node always reports
			// itself as done after one call.
			_start = true;
			_isEnd = true;
		}
	}
	
	/// <summary>
	/// Applies a round value to a counter that ShowRound left hidden. A value of 0 or below
	/// destroys the counter, and a value of 3 rewrites its text to "3" and makes it visible.
	/// </summary>
	private class RoundNum : ExecuteNode
	{
		private U2DNumber number = null;
		private int value = 0;
		
		public RoundNum( U2DNumber num, int value )
		{
			number = num;
			this.value = value;
		}
		
		public override void Running()
		{
			base.Running();
			
			if( null == number )
			{
			}
			else if( value <= 0 )
			{
				tk2dx.DestroyObject( number );
			}
			else
			{
				number.ClearText();
				number.AddText( string.Format( "{0}", value ) );
				number.visible = true;
			}
		
			_start = true;
			_isEnd = true;
		}
	}
	
	public class SkillEffectNode
	{
		/// <summary>
		/// The field initializer gives every node its own sequence, so effects chained on one node
		/// share that sequence only.
		/// </summary>
		private ParSequence magicSeq =  SeqMgr.Instance.StartNewParSeq();
		
		public SkillEffectNode()
		{
		}
		
		/// <summary>
		/// A shorthand in which the attacker id also serves as the owner key.
		/// </summary>
		public SkillEffectNode PlaySkillEffect( int attackId, int hitId, int pos, string skillName )
		{
			return PlaySkillEffect( attackId, attackId, hitId, pos, skillName );
		}
		
		public SkillEffectNode PlaySkillEffect( int ownerId, int attackId, int hitId, int pos, string skillName )
		{
			Hashtable info = new Hashtable();
			info.Add( "pos", pos );
			info.Add( "name", skillName );
			info.Add( "hitId", hitId );
			info.Add( "attackId", attackId );
			
			magicSeq.Add( ownerId, new SkillAction( info ) );
			
			return this;
		}
		
		/// <summary>
		/// This builds the same table as PlaySkillEffect plus a "dlgName" entry.
		/// </summary>
		public SkillEffectNode PlaySkillEffectAtUI( int ownerId, int attackId, int hitId, int pos, string skillName, string dlgName )
		{
			Hashtable info = new Hashtable();
			info.Add( "pos", pos );
			info.Add( "name", skillName );
			info.Add( "hitId", hitId );
			info.Add( "attackId", attackId );
			info.Add( "dlgName", dlgName );
			
			magicSeq.Add( ownerId, new SkillAction( info ) );
			
			return this;
		}
	
		
		public SkillEffectNode PlaySkillEffectAlwayShow( int attackId, int hitId, int pos, string skillName )
		{
			return PlaySkillEffectAlwayShow( attackId, attackId, hitId, pos, skillName );
		}
		
		/// <summary>
		/// It also sets "dontDestroy" and a "magicName" of the form skill-owner, so skill "X" with
		/// owner 7 gives "X-7".
		/// </summary>
		public SkillEffectNode PlaySkillEffectAlwayShow( int ownerId, int attackId, int hitId, int pos, string skillName )
		{			
			Hashtable info = new Hashtable();
			info.Add( "pos", pos );
			info.Add( "name", skillName );
			info.Add( "hitId", hitId );
			info.Add( "attackId", attackId );
			info.Add( "dontDestroy", true );
			info.Add( "magicName", skillName + "-" + ownerId );
			
			magicSeq.Add( ownerId, new SkillAction( info ) );
			
			return this;
		}
		
		/// <summary>
		/// Adds one SkillAction per rune with "pos" fixed at 3, under owner keys 0, -1, -2 and so
		/// on. An empty array adds nothing.
		/// </summary>
		public SkillEffectNode PlaySkillEffect( int attackId, int hitId,Rune[] changeRune, string skillName )
		{
			for( int i = 0; i < changeRune.Length; i++ )
			{
				Hashtable info = new Hashtable();
				info.Add( "pos", 3 );
				info.Add( "name", skillName );
				info.Add( "runeId", changeRune[i].id );
				info.Add( "hitId", hitId );
				info.Add( "attackId", attackId );
				
				magicSeq.Add( (i) * -1, new SkillAction( info ) );
			}
			
			return this;
		}
		
		public SkillEffectNode PlaySkillEffect( int attackId, int hitId,Rune rune, int pos, string skillName )
		{
			return PlaySkillEffect( attackId, attackId, hitId, rune, pos, skillName );
		}
		
		public SkillEffectNode PlaySkillEffect( int ownerId, int attackId, int hitId, Rune rune, int pos, string skillName )
		{
			Hashtable info = new Hashtable();
			info.Add( "pos", pos );
			info.Add( "name", skillName );
			info.Add( "runeId", rune.id );
			info.Add( "attackId", attackId );
			info.Add( "hitId", hitId );
			
			magicSeq.Add( ownerId, new SkillAction( info ) );
			return this;
		}
		
		/// <summary>
		/// A null or empty sound name adds no entry, and the node is still returned for chaining.
		/// </summary>
		public SkillEffectNode PlaySound( int ownId,string soundName )
		{
			if( !string.IsNullOrEmpty( soundName ) )
			{
				magicSeq.Add( ownId, new ActionSound( soundName ) );
			}
			
			
			return this;
		}
		
		
		
		public SkillEffectNode PlayAngerNumber( int attackId, int hitId, int pos,string polar, int number )
		{
			return PlayAngerNumber( attackId, attackId, hitId, pos, polar, number );
		}
		
		/// <summary>
		/// With pos 1 the target is the side opposite the attacker as seen by the local player, and
		/// with pos 2 it is the attacker's side. For example, if the attacker is the player, pos is
		/// 1 and polar is "A", the path is "FightDlg/MonsterTotalPolar/monsterA".
		/// </summary>
		public SkillEffectNode PlayAngerNumber( int ownerId, int attackId, int hitId, int pos , string polar, int number )
		{
			string fullPath = string.Empty;
			int playerId = CombatRoomMgr.Instance.GetRoom().GetCombatPlayer().Id;
			if( pos == 1 )
			{
				fullPath = "FightDlg/" + ( attackId == playerId ? "MonsterTotalPolar/monster" : "HeroTotalPolar/Hero" ) + polar;
			}
			else if( pos == 2 )
			{
				fullPath = "FightDlg/" +( attackId == playerId ? "HeroTotalPolar/Hero" : "MonsterTotalPolar/monster" ) + polar;
			}
			
			// Any pos other than 1 or 2 gives no path, so nothing is queued.
			if( string.IsNullOrEmpty( fullPath ) )
			{
				return this;
			}
			
			CmdTarget target = DlgMgr.GetCmdTarget( fullPath );
			
			Vector2 originalPos = target.Pos;
			
			// Positive numbers start 100 units above the target, while zero and negative numbers
			// start on it.
			if( number > 0 )
			{
				originalPos.y = originalPos.y + 100;
			}
			
			
			ShowNumber showNumber = ShowNumber.CreateAnger( polar, number, originalPos );
			// The size is saved before reparenting under FightDlg and set again afterwards, so the
			// number keeps the size ShowNumber gave it.
			Vector2 s = showNumber.number.size;
			
			tk2dx.SpriteChildOf((Transform)DlgMgr.GetCmdTarget("FightDlg"), showNumber.number);
        	showNumber.number.transform.localScale = Vector3.one;
        	tk2dx.SetSpritePosition( showNumber.number, originalPos );
			tk2dx.SetSpriteSize( showNumber.number, s);
        	tk2dx.SetSpriteLayer(showNumber.number, "UI");
			magicSeq.Add( ownerId, showNumber );
			
			
			return this;
		}
		
		
		public SkillEffectNode PlayLifeNumber( int attackId, int hitId, int pos, int number )
		{
			return PlayLifeNumber( attackId, attackId, hitId, pos, number );
		}
		
		/// <summary>
		/// Pos 1 places the number on the sprite opposite the attacker, and any other pos,
		/// including 0, places it on the attacker's side. The position comes from the sprite's
		/// world transform.
		/// </summary>
		public SkillEffectNode PlayLifeNumber( int ownerId, int attackId, int hitId, int pos, int number )
		{
			Vector2 position = Vector2.zero;
			int playerId = CombatRoomMgr.Instance.GetRoom().GetCombatPlayer().Id;
			
			if( pos == 1 )
			{
				position = attackId == playerId ?tk2dx.FindSprite<U2DBaseSprite>( "Monster" ).transform.position : tk2dx.FindSprite<U2DBaseSprite>( "Hero" ).transform.position;
			}
			else
			{
				position = attackId == playerId ? tk2dx.FindSprite<U2DBaseSprite>( "Hero" ).transform.position : tk2dx.FindSprite<U2DBaseSprite>( "Monster" ).transform.position;
			}
			
			ShowNumber showNumber = ShowNumber.CreateLife( number, position );		
			magicSeq.Add( ownerId, showNumber );
			
			return this;
		}
		
		
		public SkillEffectNode ShowRound( int attackId, int hitId, int pos, int value )
		{
			return ShowRound( attackId, attackId, hitId, pos, value );
		}
		
		/// <summary>
		/// The counter is named after whose round it shows. For example, with player 5, opponent 9,
		/// attacker 5 and pos 1, the name is "Round-9".
		/// </summary>
		public SkillEffectNode ShowRound( int ownerId, int attackId, int hitId, int pos, int value )
		{
			int playerId = CombatRoomMgr.Instance.GetRoom().GetCombatPlayer().Id;
			int opponentId = CombatRoomMgr.Instance.GetRoom().GetCombatPlayer().OpponentId;
			string name = string.Empty;
			if( pos == 1 )
			{
				name = "Round-" + ( attackId == playerId ? opponentId : playerId );
			}
			else
			{
				name = "Round-" + ( attackId == playerId ? playerId : opponentId );
			}
			
			U2DNumber number = tk2dx.FindSprite<U2DNumber>( name );
			
			// An existing counter of that name is reused, and otherwise a new one is created with
			// the number collection and the "Fire" mapping.
			if( null == number )
			{
            	number = tk2dx.CreateSprite<U2DNumber>("RoundNum");
            	number.SetSprite( tk2dx.FindSpriteCollectionData( "NumberCollectionData" ) );
            	number.SetSpriteMapping(NumberMapping.GetNumberMapping("Fire"));
			}
			
			number.name = name;
            
			Vector2 position =  Vector2.zero;
			
			U2DBaseSprite res = null;
            
			if( pos == 1 )
			{
            	res = attackId == playerId ? tk2dx.FindSprite<U2DBaseSprite>( "Monster" ) : tk2dx.FindSprite<U2DBaseSprite>( "Hero" );
			}
			else
			{
				res = attackId == playerId ? tk2dx.FindSprite<U2DBaseSprite>( "Hero" ) : tk2dx.FindSprite<U2DBaseSprite>( "Monster" );
			}
			
			// The counter sits 20 by 40 units off the chosen sprite and 10 depth units below it.
			position = res.position + new Vector2( 20, 40 );
			
			number.position = position;
			number.size = new Vector2( 15.75f, 23.25f );
			number.depth = res.depth-10;
			// It stays hidden until its RoundNum entry runs in the sequence.
			number.visible = false;
			
			magicSeq.Add( ownerId, new RoundNum( number, value ) );
			
			return this;
		}
		
		public SkillEffectNode DestroyMagic( int ownerId, string magicName )
		{
			magicSeq.Add( ownerId, new SkillEffectMgr.DestroyMagic( magicName ) );
			
			return this;
		}
		
		public SkillEffectNode DestroyMagic( int ownerId,  U2DBaseSprite magic )
		{
			magicSeq.Add( ownerId, new SkillEffectMgr.DestroyMagic( magic ) );
			
			return this;
		}
	}
	
	public SkillEffectMgr()
	{
	}
	
	/// <summary>
	/// Each call returns a new, independent node, so separate chains do not share a sequence.
	/// </summary>
	public SkillEffectNode Action()
	{
		return new SkillEffectNode();
	}
	
	/// <summary>
	/// Uses the same "Round-" naming as ShowRound but acts at once. If no counter exists it does
	/// nothing, and a value of 0 or below destroys the counter.
	/// </summary>
	public void ChangeRoundNum( int ownerId, int value )
	{
		string name = "Round-" + ownerId;
		
		U2DBaseSprite res = tk2dx.FindSprite<U2DBaseSprite>( name );
		U2DNumber number = null;
		
		if( null == res )
		{
			return;
		}
		
		if( value <= 0 )
		{
			tk2dx.DestroyObject( res );
			return;
		}
		
		number = res as U2DNumber;
		
		number.ClearText();
		number.AddText( string.Format( "{0}", value ) );
		number.visible = true;
	}
}
