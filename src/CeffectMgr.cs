/*
 * Owns a fixed pool of Enums.NumEffects Ceffect objects built in init, which must run before any
 * other call. Each spawn method claims a slot through getNewEffect and sets its position, timer,
 * velocity and type. process updates every in-use effect each frame and records lastActive, where
 * both draw overloads stop scanning. Debris draws in the non-additive pass and all other types in
 * the additive pass. Most spawned velocities are scaled by game.frameComp and by the gameMgr
 * moving average squared over 3.5.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Beat_Hazard_XNA
{
	public class CeffectMgr
	{
		private Game1 game;

		private Ceffect[] effect;

		/// <summary>
		/// Ring cursor that getNewEffect advances before each look, so searches start after the
		/// last slot handed out.
		/// </summary>
		private int effectIdx;

		/// <summary>
		/// Scratch vector shared by the spawn methods.
		/// </summary>
		private Vector2 v;

		/// <summary>
		/// 10 minus the pickups sum, plus 2 if still positive, then plus 2; 3 pickups give 11.
		/// </summary>
		public int blurMod;

		public int thurstCount;

		/// <summary>
		/// Highest in-use index seen by the last process; it keeps its old value when nothing is
		/// active.
		/// </summary>
		public int lastActive;

		public int numActive;

		public string R_tent = "tent";

		public void init(Game1 gamePtr)
		{
			game = gamePtr;
			effectIdx = 0;
			effect = new Ceffect[Enums.NumEffects];
			for (int i = 0; i < Enums.NumEffects; i++)
			{
				effect[i] = new Ceffect();
				effect[i].init(game);
				effect[i].inUse = false;
			}
		}

		public void loadContent()
		{
		}

		public void process()
		{
			blurMod = game.multiplierMgr.getMaxVolPickups() + game.multiplierMgr.getMaxPowPickups();
			blurMod = 10 - blurMod;
			if (blurMod > 0)
			{
				blurMod += 2;
			}
			blurMod += 2;
			int num = 0;
			numActive = 0;
			Ceffect[] array = effect;
			// Effects spawned during this loop into later slots are processed in the same frame.
			foreach (Ceffect ceffect in array)
			{
				if (ceffect.inUse)
				{
					ceffect.process();
					lastActive = num;
					numActive++;
				}
				num++;
			}
		}

		/// <summary>
		/// Draws only debris and only when additive is false, taking even or odd slots per
		/// evenDebris so the caller can split debris over two calls.
		/// </summary>
		public void draw(bool additive, bool evenDebris)
		{
			int num = -1;
			Ceffect[] array = effect;
			foreach (Ceffect ceffect in array)
			{
				num++;
				if (num > lastActive)
				{
					break;
				}
				if (ceffect.inUse && !additive && ceffect.effectType == Enums.EeffectType.EeffectType_Debris)
				{
					if (evenDebris && num % 2 == 0)
					{
						ceffect.draw();
					}
					if (!evenDebris && num % 2 == 1)
					{
						ceffect.draw();
					}
				}
			}
		}

		public void draw(bool additive)
		{
			int num = -1;
			Ceffect[] array = effect;
			foreach (Ceffect ceffect in array)
			{
				num++;
				if (num > lastActive)
				{
					break;
				}
				if (ceffect.inUse && ((additive && ceffect.effectType != Enums.EeffectType.EeffectType_Debris) || (!additive && ceffect.effectType == Enums.EeffectType.EeffectType_Debris)))
				{
					ceffect.draw();
				}
			}
		}

		public void thrustExplo(Vector2 pos, float rot)
		{
			Ceffect newEffect = getNewEffect();
			newEffect.inUse = true;
			newEffect.pos = pos;
			newEffect.rot = rot;
			newEffect.timer = 0.5f + (float)game.rand.NextDouble() * 0.5f;
			newEffect.soundIdx = game.rand.Next(255);
			newEffect.effectType = Enums.EeffectType.EeffectType_ExploThrust;
			newEffect.scale = 5f;
			v.X = 0f;
			// Speed is the square of a random 0..5.5, scaled by frameComp and the moving average
			// squared over 3.5, then rotated to rot. That pre-rotation speed becomes len, so
			// faster thrusts last longer: 2 squared is 4, giving len 4 when both factors are 1.
			v.Y = (float)game.rand.NextDouble() * 5.5f;
			v.Y *= v.Y;
			v.Y *= game.frameComp;
			v.Y *= game.gameMgr.getUnclampedMovingAveSquared() / 3.5f;
			float y = v.Y;
			v = Vector2.Transform(v, Matrix.CreateRotationZ(rot));
			newEffect.vel.X = v.X;
			newEffect.vel.Y = v.Y;
			newEffect.len = y;
			// One thrust in ten on average is blurred.
			if (game.rand.Next(10) == 1)
			{
				newEffect.isBlur = true;
			}
			else
			{
				newEffect.isBlur = false;
			}
		}

		public void thrustDebris(Vector2 pos, Vector2 vel)
		{
			Ceffect ceffect = getNewEffect();
			ceffect.inUse = true;
			ceffect.pos = pos;
			ceffect.rot = 0f;
			ceffect.timer = 0.2f + (float)game.rand.NextDouble();
			ceffect.soundIdx = game.rand.Next(255);
			ceffect.effectType = Enums.EeffectType.EeffectType_DebrisThrust;
			// Inherits the source velocity times frameComp, adds jitter in -1..1 per axis, then
			// scales by the moving average squared over 3.5. Life is 0.2..1.2.
			ceffect.vel.X = vel.X * game.frameComp;
			ceffect.vel.Y = vel.Y * game.frameComp;
			ceffect.vel.X += (float)game.rand.NextDouble() * 2f - 1f;
			ceffect.vel.Y += (float)game.rand.NextDouble() * 2f - 1f;
			ceffect.vel.X *= game.gameMgr.getUnclampedMovingAveSquared() / 3.5f;
			ceffect.vel.Y *= game.gameMgr.getUnclampedMovingAveSquared() / 3.5f;
			ceffect.scale = 5f;
			if (game.rand.Next(10) == 1)
			{
				ceffect.isBlur = true;
			}
			else
			{
				ceffect.isBlur = false;
			}
		}

		public void turretPreFire(Vector2 pos, float rot)
		{
			Ceffect newEffect = getNewEffect();
			newEffect.inUse = true;
			newEffect.pos = pos;
			newEffect.rot = rot;
			newEffect.timer = 5f;
			newEffect.soundIdx = game.rand.Next(255);
			newEffect.effectType = Enums.EeffectType.EeffectType_TurretPreFire;
			newEffect.scale = 5f;
			v.X = 0f;
			// Moves 15 units per frame, times frameComp, along rot.
			v.Y = 15f * game.frameComp;
			v = Vector2.Transform(v, Matrix.CreateRotationZ(rot));
			newEffect.vel.X = v.X;
			newEffect.vel.Y = v.Y;
		}

		public void flash(Vector2 pos)
		{
			Ceffect newEffect = getNewEffect();
			newEffect.inUse = true;
			newEffect.pos = pos;
			newEffect.rot = 0f;
			newEffect.timer = 0.5f;
			newEffect.soundIdx = game.rand.Next(255);
			newEffect.effectType = Enums.EeffectType.EeffectType_Flash;
			newEffect.vel.X = 0f;
			newEffect.vel.Y = 0f;
			newEffect.scale = 1f;
		}

		public void ring(Vector2 pos)
		{
			Ceffect newEffect = getNewEffect();
			newEffect.inUse = true;
			newEffect.pos = pos;
			newEffect.rot = 0f;
			newEffect.timer = 1f;
			newEffect.soundIdx = game.rand.Next(255);
			newEffect.effectType = Enums.EeffectType.EeffectType_Ring;
			newEffect.vel.X = 0f;
			newEffect.vel.Y = 0f;
			// Starts at scale 0 and grows in processRing.
			newEffect.scale = 0f;
		}

		public void reverseLine(Vector2 pos)
		{
			Ceffect newEffect = getNewEffect();
			newEffect.inUse = true;
			newEffect.pos = pos;
			newEffect.rot = 0f;
			newEffect.timer = 1f;
			newEffect.soundIdx = game.rand.Next(255);
			newEffect.effectType = Enums.EeffectType.EeffectType_ReverseLine;
			newEffect.vel.X = 0f;
			newEffect.vel.Y = 0f;
			newEffect.scale = 0f;
		}

		public void debris(Vector2 pos, Vector2 vel, float size, bool lowSpread)
		{
			Vector2 vector = default(Vector2);
			vector.X = 0f;
			vector.Y = 0f;
			// Count is 2 + size/4 capped at 10, each placed at random in a size-wide square around
			// pos with scale bound size/90; size 20 gives 7 pieces with bScale up to 0.22.
			float num = size / 90f;
			vel.X *= game.frameComp;
			vel.Y *= game.frameComp;
			int numDebris = 2;
			numDebris += (int)(size / 4f);
			if (numDebris > 10)
			{
				numDebris = 10;
			}
			for (int i = 0; i < numDebris; i++)
			{
				vector.X = pos.X + (float)(game.rand.NextDouble() * (double)size) - size * 0.5f;
				vector.Y = pos.Y + (float)(game.rand.NextDouble() * (double)size) - size * 0.5f;
				launchDebris(vector, vel, (float)game.rand.NextDouble() * num, lowSpread);
			}
		}

		private void launchDebris(Vector2 pos, Vector2 vel, float bScale, bool lowSpread)
		{
			Ceffect ceffect = getNewEffect();
			v = vel;
			v.X *= game.frameComp;
			v.Y *= game.frameComp;
			v.X *= game.gameMgr.getUnclampedMovingAveSquared() / 3.5f;
			v.Y *= game.gameMgr.getUnclampedMovingAveSquared() / 3.5f;
			ceffect.inUse = true;
			ceffect.pos = pos;
			// Random start angle in 0..6 and spin in -0.25..0.25, scaled by the clamped moving
			// average over 5.
			ceffect.rot = (float)game.rand.NextDouble() * 6f;
			ceffect.rotRate = (float)game.rand.NextDouble() - 0.5f;
			ceffect.rotRate *= 0.5f;
			ceffect.rotRate *= game.gameMgr.getUnclampedMovingAve(0.01f, 5.8f) / 5f;
			ceffect.timer = 0.2f + (float)game.rand.NextDouble() * 2.5f;
			ceffect.soundIdx = game.rand.Next(255);
			ceffect.effectType = Enums.EeffectType.EeffectType_Debris;
			ceffect.spriteOffest = game.rand.Next(7);
			// Scale is 0.05 + random*bScale, up to 10% larger, with a floor of 0.12.
			ceffect.scale = 0.05f + (float)game.rand.NextDouble() * bScale;
			ceffect.scale *= 1f + (float)game.rand.NextDouble() * 0.1f;
			if (ceffect.scale < 0.12f)
			{
				ceffect.scale = 0.12f;
			}
			ceffect.grey = 100 + game.rand.Next(50);
			// Speed factor 0.1..1.2 grows by 1+bScale, then each axis gets a random offset of up
			// to 0.5 with lowSpread or 2.5 without.
			float num = 0.1f + (float)game.rand.NextDouble() * 1.1f;
			num *= 1f + bScale;
			v.X *= num;
			v.Y *= num;
			float scale;
			if (lowSpread)
			{
				scale = 1f;
			}
			else
			{
				scale = 5f;
			}
			num = (float)(game.rand.NextDouble() - 0.5) * scale;
			v.X += num;
			num = (float)(game.rand.NextDouble() - 0.5) * scale;
			v.Y += num;
			ceffect.vel.X = v.X;
			ceffect.vel.Y = v.Y;
		}

		/// <summary>
		/// Scans forward from effectIdx, wrapping at NumEffects, for a free slot. In-use turret
		/// pre-fire effects and debris above 0.3 are skipped for up to 150 steps, but an in-use
		/// effect of any other type is returned and overwritten. After 150 skips the last slot
		/// checked is returned, so callers always get an effect, possibly a live one.
		/// </summary>
		private Ceffect getNewEffect()
		{
			int num = 0;
			Ceffect result = null;
			while (num < 150)
			{
				effectIdx++;
				if (effectIdx == Enums.NumEffects)
				{
					effectIdx = 0;
				}
				result = effect[effectIdx];
				if (!result.inUse)
				{
					return result;
				}
				if (result.effectType != Enums.EeffectType.EeffectType_TurretPreFire && (result.effectType != Enums.EeffectType.EeffectType_Debris || !(result.scale > 0.3f)))
				{
					break;
				}
				num++;
			}
			return result;
		}
	}
}
