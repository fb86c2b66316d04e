/*
 * Combines a hero definition with its saved state and turns elapsed time into attacks. While the
 * hero is alive, update adds each frame's seconds. Once a second has built up, Attack deals
 * DamagePerSecond to the current enemy through EnemyManager.Instance, or MissAttack skips it;
 * either one subtracts one second, so leftover time carries over. Every change to level,
 * attributes or prestige recomputes the damage.
 */
using System;
using System.Linq;
using Oxford.GameMath;
using Oxford.Heros.Attributes;
using Oxford.Managers;
using Oxford.Timing;

namespace Oxford.Heros
{
	/// <summary>
	/// HeroManager's runtime hero: a definition with its saved state; attacks once a second.
	/// </summary>
	internal class Hero : IHero
	{
		private const float ATTACK_TIME = 1f;

		public Hero(IHeroDefinition definition, HeroState state)
		{
			Definition = definition;
			State = state;
			updateDamage();
		}

		public IHeroDefinition Definition { get; private set; }
		public HeroState State { get; private set; }
		public string Name { get { return Definition.Name; } }
		public int Level { get { return State.Level; } }
		public bool IsUnlocked { get { return State.Unlocked; } }
		public BigInteger DamagePerSecond { get; private set; }

		public bool HasNextAttribute { get { return State.NextAttributeIndex < Definition.Attributes.Length; } }
		public HeroAttribute NextAttribute { get { return Definition.Attributes[State.NextAttributeIndex]; } }
		public bool ReadyToAttack { get { return State.Alive && State.Time >= ATTACK_TIME; } }
		public bool ReviveReady { get { return !State.Alive && Time.ServerNow >= State.RespawnTime; } }

		/// <summary>
		/// Base damage times level times one plus the unlocked attributes' damage bonuses.
		/// </summary>
		public void updateDamage()
		{
			// For example, base damage 10 at level 10 with the level-10 attribute (bonus 0.5)
			// unlocked gives 10 × 10 × 1.5 = 150. MultiplyFloating drops any fraction.
			double bonus = 1 + UnlockedAttributes().Sum(a => a.DamageBonus);
			DamagePerSecond = BigInteger.MultiplyFloating(Definition.BaseDamage * Level, bonus);
		}

		public void unlock()
		{
			State.Unlocked = true;
			// A hero unlocked at level 0 is raised to level 1, so it deals at least its base
			// damage.
			State.Level = Math.Max(State.Level, 1);
			updateDamage();
		}

		public void increaseLevel(int count)
		{
			State.Level += count;
			updateDamage();
		}

		public int LevelRequiredForAttribute(HeroAttribute attribute)
		{
			return attribute.Level;
		}

		public void unlockAttribute()
		{
			// Requires HasNextAttribute to be true; past the last attribute, the index is out of
			// range.
			State.AttributeStates[State.NextAttributeIndex].Unlocked = true;
			State.NextAttributeIndex++;
			updateDamage();
		}

		public float CalculateTapDamageBump()
		{
			return UnlockedAttributes().Sum(a => a.TapDamageBump);
		}

		public void update(float delta_time)
		{
			if(State.Alive)
			{
				State.Time += delta_time;
			}
		}

		public void Attack()
		{
			EnemyManager.Instance.DamageEnemy(DamagePerSecond);
			State.Time -= ATTACK_TIME;
		}

		public void MissAttack()
		{
			State.Time -= ATTACK_TIME;
		}

		public void die(TimeSpan span)
		{
			State.Alive = false;
			State.DeathTime = Time.ServerNow;
			State.RespawnTime = Time.ServerNow + span;
		}

		public void revive()
		{
			State.Alive = true;
		}

		public void Prestige()
		{
			State.Prestige();
			updateDamage();
		}

		private HeroAttribute[] UnlockedAttributes()
		{
			// Pairs each attribute with the state at the same index, so AttributeStates must be at
			// least as long as Definition.Attributes.
			return Definition.Attributes.Where((a, i) => State.AttributeStates[i].Unlocked).ToArray();
		}
	}
}
