/*
 * A pooled visual effect whose effectType selects one of seven update and draw routines, with
 * unknown types falling back to the explosion-thrust pair. process first retires the effect once
 * pos leaves the 0..game.width by 0..game.height area, then advances motion, timer, scale or
 * rotation. Most routines clear inUse when timer drops below zero, but the movement step still
 * runs that frame. Draw routines take colour and size from game.music sample power for soundIdx
 * and from game intensity values. An expiring debris piece asks game.effectMgr to spawn rings,
 * smaller debris and thrust trails, so effects create effects while the manager iterates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Beat_Hazard_XNA
{
	public class Ceffect
	{
		public Game1 game;

		/// <summary>
		/// Cleared by process when the effect is spent or off screen; the manager only processes
		/// and draws effects with this set, and treats clear slots as free.
		/// </summary>
		public bool inUse;

		public bool isBlur;

		/// <summary>
		/// Index passed to the music sample-power and colour queries; the spawners pick it in
		/// 0..254.
		/// </summary>
		public int soundIdx;

		public Enums.EeffectType effectType;

		/// <summary>
		/// Added to 33 to choose the debris sprite; launchDebris sets it to 0..6.
		/// </summary>
		public int spriteOffest;

		public float scale;

		public Vector2 pos;

		public Vector2 vel;

		/// <summary>
		/// Explosion thrust length: shrinks 5% per frame, ends the effect below 0.3, and sets
		/// brightness in drawExploThrust.
		/// </summary>
		public float len;

		public float rot;

		public float rotRate;

		/// <summary>
		/// Remaining life counted down by frameTimeX (four times faster for rings and reverse
		/// lines); draw routines also scale alpha and size by it.
		/// </summary>
		public float timer;

		public float grey;

		/// <summary>
		/// Scratch colour and scale written by the draw routines before each sprite call.
		/// </summary>
		private Color col;

		private float s;

		public Ceffect()
		{
		}

		/// <summary>
		/// Must run before process or draw, since every routine reads game.
		/// </summary>
		public void init(Game1 gamePtr)
		{
			game = gamePtr;
			grey = 255u;
		}

		public void process()
		{
			if (pos.X < 0u)
			{
				inUse = false;
				return;
			}
			if (pos.Y < 0u)
			{
				inUse = false;
				return;
			}
			if (pos.X > game.width)
			{
				inUse = false;
				return;
			}
			if (pos.Y > game.height)
			{
				inUse = false;
				return;
			}
			// Out-of-bounds effects return before their type routine, so they neither move nor
			// spawn follow-on effects.
			switch (effectType)
			{
			case Enums.EeffectType.EeffectType_ExploThrust:
				processExploThrust();
				break;
			case Enums.EeffectType.EeffectType_DebrisThrust:
				processDebrisThrust();
				break;
			case Enums.EeffectType.EeffectType_TurretPreFire:
				processTurretPreFire();
				break;
			case Enums.EeffectType.EeffectType_Debris:
				processDebris();
				break;
			case Enums.EeffectType.EeffectType_Flash:
				processFlash();
				break;
			case Enums.EeffectType.EeffectType_Ring:
				processRing();
				break;
			case Enums.EeffectType.EeffectType_ReverseLine:
				processReverseLine();
				break;
			default:
				processExploThrust();
				break;
			}
		}

		public void draw()
		{
			switch (effectType)
			{
			case Enums.EeffectType.EeffectType_ExploThrust:
				drawExploThrust();
				break;
			case Enums.EeffectType.EeffectType_DebrisThrust:
				drawDebrisThrust();
				break;
			case Enums.EeffectType.EeffectType_TurretPreFire:
				drawTurretPreFire();
				break;
			case Enums.EeffectType.EeffectType_Debris:
				drawDebris();
				break;
			case Enums.EeffectType.EeffectType_Flash:
				drawFlash();
				break;
			case Enums.EeffectType.EeffectType_Ring:
				drawRing();
				break;
			case Enums.EeffectType.EeffectType_ReverseLine:
				drawReverseLine();
				break;
			default:
				drawExploThrust();
				break;
			}
		}

		private void drawDebrisThrust()
		{
			// Alpha base is timer*255 capped at 178.5; timer 0.4 gives 102.
			float num = timer;
			float val = System.Math.Min(178.5f, num * 255f);
			col = game.music.getSamplePowerColor(soundIdx, 1, append: false);
			// Size is the squared absolute sample power (2.3x when blurred), times currIntensity
			// and 0.3, clamped to 0.1..2; power 1 and intensity 1 give 0.3.
			s = ((!isBlur) ? System.Math.Abs(game.music.getSamplePowerExp(soundIdx, 2)) : (System.Math.Abs(game.music.getSamplePowerExp(soundIdx, 2)) * 2.3f));
			s *= s;
			s *= game.currIntensity;
			s *= 0.3f;
			if (s < 0.1f)
			{
				s = 0.1f;
			}
			if (s > 2u)
			{
				s = 2f;
			}
			game.effectMgr.thurstCount++;
			// Scaled by the moving average squared over 5 and capped at 153; with an average of 5
			// and val 102 the alpha stays 102.
			col.A = (byte)System.Math.Min(153f, val * (game.gameMgr.getUnclampedMovingAveSquared() / 5f));
			game.spriteDraw(null, pos, col, rot, s * 0.5f, isBlur, Enums.Esprite.Esprite_photon2);
			col = Color.White;
			col.A = (byte)System.Math.Min(255f, val * (game.gameMgr.getUnclampedMovingAveSquared() / 5f));
			game.spriteDraw(null, pos, col, 0f, num * 0.1f * 0.6f, flip: false, Enums.Esprite.Esprite_glow);
		}

		private void drawExploThrust()
		{
			// Used as the rotation angle of the photon sprite, so it turns with the sample power.
			float num = game.music.getSamplePower(soundIdx) * 6.2f;
			game.effectMgr.thurstCount++;
			// Brightness: len*0.2 capped at 1, times timer; len 3 and timer 0.8 give 0.48. timer
			// keeps its spawn value 0.5..1 since processExploThrust never changes it, so the byte
			// casts stay in range.
			float num2 = len * 0.2f;
			if (num2 > 1f)
			{
				num2 = 1f;
			}
			num2 *= timer;
			col = game.music.getSamplePowerColor(soundIdx, 1, append: false);
			// Unblurred size gets 3x, blurred 2.3x; the result is squared, scaled by gameIntensity
			// and 0.3, and clamped to 0.15..1.
			s = ((!isBlur) ? (System.Math.Abs(game.music.getSamplePowerExp(soundIdx, 2)) * 3f) : (System.Math.Abs(game.music.getSamplePowerExp(soundIdx, 2)) * 2.3f));
			s *= s;
			s *= game.gameIntensity;
			s *= 0.3f;
			if (s < 0.15f)
			{
				s = 0.15f;
			}
			if (s > 1f)
			{
				s = 1f;
			}
			col.A = (byte)(num2 * 150f);
			game.spriteDraw(null, pos, col, num, s * 0.5f, isBlur, Enums.Esprite.Esprite_photon2);
			col.A = (byte)(num2 * 100f);
			// The flare alpha is further scaled by the moving average squared over 5 and capped at
			// 127.5.
			col.A = (byte)System.Math.Min(127.5f, (float)(int)col.A * game.gameMgr.getUnclampedMovingAveSquared() / 5f);
			if (s >= 1.08f)
			{
				game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_Line), pos, col, 0f, s * 4f * timer, s * 4f * timer);
			}
			game.spriteDraw(null, pos, col, rot, num2 * 0.6f, flip: false, Enums.Esprite.Esprite_flare);
			col = Color.White;
			col.A = (byte)(num2 * 220f);
			col.A = (byte)System.Math.Min(204f, (float)(int)col.A * game.gameMgr.getUnclampedMovingAveSquared() / 5f);
			game.spriteDraw(null, pos, col, 0f, num2 * 0.12f * 0.4f, flip: false, Enums.Esprite.Esprite_glow);
		}

		private void drawTurretPreFire()
		{
			bool flip = false;
			col = game.music.getSamplePowerColor(soundIdx, 0, append: false);
			s = 0.5f;
			col.A = 100;
			// About one frame in ten draws the sprite flipped.
			if (game.rand.Next(10) == 0)
			{
				flip = true;
			}
			game.spriteDraw(null, pos, col, rot, s, flip, Enums.Esprite.Esprite_preFire);
		}

		private void drawDebris()
		{
			// Drawn opaque mid-grey at 110% of scale.
			col.A = byte.MaxValue;
			col.R = (col.G = (col.B = 100));
			s = scale * 1.1f;
			game.spriteDraw(null, pos, col, rot, s, flip: false, (Enums.Esprite)(33 + spriteOffest));
		}

		private void drawFlash()
		{
			// Three rings tinted by colours 0..2 with random angle and extra size 0..2; alpha is
			// timer/0.5*255*0.7, so 178 at the starting timer of 0.5.
			for (int i = 0; i < 3; i++)
			{
				col = game.music.getSamplePowerColor(i, 0, append: false);
				s = scale;
				s += (float)game.rand.NextDouble() * 2f;
				col.A = (byte)(timer / 0.5f * 255f * 0.7f);
				game.spriteDraw(null, pos, col, (float)game.rand.NextDouble() * 6.2f, s * 0.3f, flip: false, Enums.Esprite.Esprite_ring);
			}
			col = game.music.getSamplePowerColor(soundIdx, 1, append: false);
			col.A = (byte)System.Math.Min(timer * 255f, 255f);
			// Four lines at 0, 90, 45 and -45 degrees make a star of length
			// timer*25*(freqPower(50)+0.5), capped at 20; timer 0.4 and power 0.5 give 10.
			s = game.music.getFreqPower(50) + 0.5f;
			s = System.Math.Min(20f, timer * 25f * s);
			game.spriteDraw(null, pos, col, 0f, s, flip: false, Enums.Esprite.Esprite_Line);
			game.spriteDraw(null, pos, col, (float)System.Math.PI / 2f, s, flip: false, Enums.Esprite.Esprite_Line);
			game.spriteDraw(null, pos, col, (float)System.Math.PI / 4f, s, flip: false, Enums.Esprite.Esprite_Line);
			game.spriteDraw(null, pos, col, (float)(0.0 - System.Math.PI / 4.0), s, flip: false, Enums.Esprite.Esprite_Line);
			// The glow uses half the star's alpha and 70% of its length.
			col.A = (byte)(col.A * 127 / 255);
			game.spriteDraw(null, pos, col, 0f, s * 0.7f, flip: false, Enums.Esprite.Esprite_glow);
		}

		private void drawRing()
		{
			// A ring at 0.8x scale, then a line of length timer*10*(freqPower+0.5) at 178/255 of
			// the ring's alpha.
			col = game.music.getSamplePowerColor(soundIdx, 0, append: false);
			s = scale * 0.8f;
			col.A = (byte)System.Math.Min(timer * 255f, 255f);
			game.spriteDraw(null, pos, col, rot, s, flip: false, Enums.Esprite.Esprite_ring);
			col = game.music.getSamplePowerColor(soundIdx, 1, append: false);
			col.A = (byte)System.Math.Min(timer * 255f, 255f);
			s = game.music.getFreqPower(50) + 0.5f;
			col.A = (byte)(col.A * 178 / 255);
			game.spriteDraw(null, pos, col, 0f, timer * 10f * s, flip: false, Enums.Esprite.Esprite_Line);
		}

		private void drawReverseLine()
		{
			col = game.music.getSamplePowerColor(soundIdx, 0, append: false);
			s = scale * 1.2f;
			col = game.music.getSamplePowerColor(soundIdx, 1, append: false);
			col.A = (byte)System.Math.Min(timer * 255f, 255f);
			s = game.music.getFreqPower(50) + 0.5f;
			// Two perpendicular lines spin with angle timer*2 and shrink with timer; timer 1 and
			// power 0.5 give length 10.
			game.spriteDraw(null, pos, col, timer * 2f, timer * 10f * s, flip: false, Enums.Esprite.Esprite_Line);
			game.spriteDraw(null, pos, col, timer * 2f + (float)System.Math.PI / 2f, timer * 10f * s, flip: false, Enums.Esprite.Esprite_Line);
			// The glow keeps only 25/255 of the line alpha.
			col.A = (byte)(col.A * 25 / 255);
			game.spriteDraw(null, pos, col, 0f, timer * 2f * s, flip: false, Enums.Esprite.Esprite_glow);
		}

		private void processExploThrust()
		{
			// len shrinks 5% and velocity 8% per frame, so len 3 ends after about 45 frames.
			if (len < 0.3f)
			{
				inUse = false;
			}
			pos.X += vel.X;
			pos.Y += vel.Y;
			vel.X *= 0.92f;
			vel.Y *= 0.92f;
			len *= 0.95f;
		}

		private void processDebrisThrust()
		{
			timer -= game.frameTimeX;
			if (timer < 0f)
			{
				inUse = false;
			}
			pos.X += vel.X;
			pos.Y += vel.Y;
			vel.X *= 0.992f;
			vel.Y *= 0.992f;
			// Velocity turns by a random -0.5..0.5 radians each frame, so the trail wanders.
			vel = Vector2.Transform(vel, Matrix.CreateRotationZ((float)game.rand.NextDouble() - 0.5f));
			rot += game.music.getSamplePower(soundIdx);
			// Keeps rot within 0..2π.
			if ((double)rot > System.Math.PI * 2.0)
			{
				rot -= MathHelper.TwoPi;
			}
			if (rot < 0f)
			{
				rot += MathHelper.TwoPi;
			}
		}

		private void processTurretPreFire()
		{
			// Moves in a straight line at constant velocity until the timer of 5 set by
			// turretPreFire runs out.
			timer -= game.frameTimeX;
			if (timer < 0f)
			{
				inUse = false;
			}
			pos.X += vel.X;
			pos.Y += vel.Y;
		}

		private void processFlash()
		{
			timer -= game.frameTimeX;
			if (timer < 0f)
			{
				inUse = false;
			}
			// Scale grows 0.4 per frame; drawFlash adds its random size on top.
			scale += 0.4f;
		}

		private void processRing()
		{
			// Counting down at four times the frame time, the starting timer of 1 ends after 0.25
			// in frameTimeX units.
			timer -= game.frameTimeX * 4f;
			if (timer < 0f)
			{
				inUse = false;
			}
			scale += 0.2f;
			rot += 0.05f;
			if ((double)rot > System.Math.PI * 2.0)
			{
				rot -= MathHelper.TwoPi;
			}
			if (rot < 0f)
			{
				rot += MathHelper.TwoPi;
			}
		}

		private void processDebris()
		{
			timer -= game.frameTimeX;
			if (timer < 0f)
			{
				inUse = false;
				// Pieces larger than 0.2 split: above 0.5 they add a ring, then a low-spread
				// debris burst of size scale*75 and 0..9 trails. Smaller pieces leave 0..4 trails,
				// and no trails spawn in invaders mode. Scale 0.6 gives size 45: ten pieces with
				// bScale up to 0.5.
				if (scale > 0.2f)
				{
					if (scale > 0.5f)
					{
						game.effectMgr.ring(pos);
					}
					game.effectMgr.debris(pos, vel, scale * 75f, true);
					int num = game.rand.Next(10);
					if (!game.invadersMode)
					{
						for (int i = 0; i < num; i++)
						{
							game.effectMgr.thrustDebris(pos, vel);
						}
					}
				}
				else
				{
					int num2 = game.rand.Next(5);
					if (!game.invadersMode)
					{
						for (int j = 0; j < num2; j++)
						{
							game.effectMgr.thrustDebris(pos, vel);
						}
					}
				}
			}
			pos.X += vel.X;
			pos.Y += vel.Y;
			rot += rotRate;
			if ((double)rot > System.Math.PI * 2.0)
			{
				rot -= MathHelper.TwoPi;
			}
			if (rot < 0f)
			{
				rot += MathHelper.TwoPi;
			}
		}

		private void processReverseLine()
		{
			timer -= game.frameTimeX * 4f;
			if (timer < 0f)
			{
				inUse = false;
			}
			scale += 0.2f;
			rot += 0.05f;
			if ((double)rot > System.Math.PI * 2.0)
			{
				rot -= MathHelper.TwoPi;
			}
			if (rot < 0f)
			{
				rot += MathHelper.TwoPi;
			}
		}
	}
}
