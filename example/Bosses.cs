using System;
using System.Linq;
using RallaLia;
using RallaLia.DiceBreaker.Encounter;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The boss prefabs, "Opponents/&lt;boss&gt;", as blank placeholders: the behaviour and the
    /// attack and defence phases on the root, the owner behaviour a part points back to, the
    /// objects whose components the code looks up beside each other, and the prefabs the pools
    /// copy. Filler gives the rest.
    /// </summary>
    public static class Bosses
    {
        public static void Register()
        {
            Opponent("FatGuy", root =>
            {
                root.AddComponent<OpponentBehaviour>();
                FatGuyAttack attack = root.AddComponent<FatGuyAttack>();
                attack.SumoPrefab = Prefab("Sumo", typeof(Animator), typeof(Collider2D), typeof(SwipeSumo));
                attack.ChibiDiceRangerAvatar = Chibi(root);
                FatGuyDefense defense = root.AddComponent<FatGuyDefense>();
                Filler.Fill(root);
                // The car is the protector's, shown in the defence only.
                defense.FreshCar.transform.SetParent(defense.ProtectorTargetAvatar.transform, false);
                defense.DamagedCar.transform.SetParent(defense.ProtectorTargetAvatar.transform, false);
                defense.ProtectorTargetAvatar.SetActive(false);
            });
            Opponent("MadScientist", root =>
            {
                MadScientistBehaviour behaviour = root.AddComponent<MadScientistBehaviour>();
                behaviour.StandardAttack = root.AddComponent<OpponentAttack>();
                MadScientistAttack attack = root.AddComponent<MadScientistAttack>();
                behaviour.SpecialAttack = attack;
                attack.Rocket = Filler.Child(root.transform, "Rocket", typeof(Collider2D), typeof(Rocket)).GetComponent<Rocket>();
                attack.ChibiDiceRangerAvatar = Chibi(root);
                root.AddComponent<OpponentDefense>();
            });
            Opponent("MasterOfPuppets", root =>
            {
                root.AddComponent<OpponentBehaviour>();
                MasterOfPuppetsAttack attack = root.AddComponent<MasterOfPuppetsAttack>();
                attack.SkullPrefab1 = Prefab("Skull1", typeof(Animator), typeof(FlyingSkull));
                attack.SkullPrefab2 = Prefab("Skull2", typeof(Animator), typeof(FlyingSkull));
                // A skull shows its hit sprite only once tapped.
                attack.SkullPrefab1.GetComponent<FlyingSkull>().SecondSprite.SetActive(false);
                attack.SkullPrefab2.GetComponent<FlyingSkull>().SecondSprite.SetActive(false);
                attack.ChibiDiceRangerAvatar = Chibi(root);
                MasterOfPuppetsDefense defense = root.AddComponent<MasterOfPuppetsDefense>();
                defense.ProtectorTargetAvatar = Filler.Child(root.transform, "ProtectorTargetAvatar");
                defense.ProtectorDamageIndicators = Wear(defense.ProtectorTargetAvatar, "ProtectorDamage");
                defense.ProtectorTargetAvatar.SetActive(false);
            });
            Opponent("MegaLeader", root =>
            {
                MegaLeaderBehaviour behaviour = root.AddComponent<MegaLeaderBehaviour>();
                behaviour.StandardAttack = root.AddComponent<OpponentAttack>();
                MegaLeaderAttack attack = root.AddComponent<MegaLeaderAttack>();
                behaviour.SpecialAttack = attack;
                attack.BulletPrefab = Engine.CreatePrefab("Bullet", bullet =>
                {
                    bullet.AddComponent<FlyingBullet>().Bullet = Filler.Child(bullet.transform, "Bullet", typeof(Animator));
                    Filler.Fill(bullet);
                });
                attack.ChibiDiceRangerAvatar = Chibi(root);
                root.AddComponent<MegaLeaderDefense>().Wall = Filler.Child(root.transform, "Wall", typeof(Animator), typeof(LivingWall)).GetComponent<LivingWall>();
            });
            Opponent("Tetrahedron", root =>
            {
                root.AddComponent<OpponentBehaviour>();
                root.AddComponent<TetrahedronAttack>();
                root.AddComponent<TetrahedronDefense>();
            });
            Opponent("FakeDiceBreaker", root =>
            {
                OpponentBehaviour behaviour = root.AddComponent<OpponentBehaviour>();
                FakeDiceBreakerAttack attack = root.AddComponent<FakeDiceBreakerAttack>();
                attack.Fireballs = Filler.Child(root.transform, "Fireballs", typeof(FireballsAttack)).GetComponent<FireballsAttack>();
                attack.Fireballs.PlayerFireballPrefab = Fireball("PlayerFireball", true);
                attack.Fireballs.OpponentFireballPrefab = Fireball("OpponentFireball", false);
                // The player's shots fly up from the tap (the screen's centre) and the boss's down
                // from a little to its sides, to the edges of the duel above and below, where a
                // fireball that gets through hits its target.
                float centre = Screen.width / 2f;
                attack.Fireballs.MinPosition = new Vector3(centre - 1.5f, 7f, 0f);
                attack.Fireballs.MaxPosition = new Vector3(centre + 1.5f, 7f, 0f);
                foreach (float y in new[] { 9f, -9f })
                {
                    GameObject edge = Filler.Child(attack.Fireballs.transform, "FireballKiller", typeof(BoxCollider2D));
                    edge.tag = "FireballKiller";
                    edge.transform.localPosition = new Vector3(centre, y, 0f);
                    edge.GetComponent<BoxCollider2D>().size = new Vector2(20f, 1f);
                }
                attack.MegaBlast = Filler.Child(root.transform, "MegaBlast", typeof(Animator), typeof(Collider2D), typeof(ShakeIt), typeof(MegaBlastAttack)).GetComponent<MegaBlastAttack>();
                // Taps count from the end of the beam's intro on.
                attack.MegaBlast.GetComponent<Collider2D>().enabled = false;
                FakeDiceBreakerDefense defense = root.AddComponent<FakeDiceBreakerDefense>();
                defense.FakeDiceBreakerBehaviour = behaviour;
                Filler.Fill(root);
                // The mummy wraps the boss in the defence only; the ammo count is named apart from
                // the hit counter's Label.
                defense.Mummy.SetActive(false);
                attack.Fireballs.Ammo.Label.name = "AmmoLabel";
            });
        }

        /// <summary>
        /// An opponent's prefab at "Opponents/&lt;name&gt;": build's parts, Filler for the rest, the
        /// aura off and the avatar's wear.
        /// </summary>
        public static void Opponent(string name, Action<GameObject> build)
        {
            Resources.Register("Opponents/" + name, Engine.CreatePrefab(name, root =>
            {
                build(root);
                Filler.Fill(root);
                OpponentBehaviour behaviour = root.GetComponent<OpponentBehaviour>();
                behaviour.EnergyAura.SetActive(false);
                behaviour.DamageIndicators = Wear(behaviour.TargetAvatar, "OpponentWear");
            }));
        }

        /// <summary>
        /// The wear an avatar shows below two thirds and below one third of its life, none at first.
        /// </summary>
        public static DamageLevelIndicator[] Wear(GameObject avatar, string name)
        {
            return new[] { 2f / 3f, 1f / 3f }.Select((level, i) =>
            {
                MeshRenderer mark = Filler.Child(avatar.transform, name + i, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
                mark.enabled = false;
                return new DamageLevelIndicator { MaxLifeLevel = level, Target = mark };
            }).ToArray();
        }

        private static GameObject Prefab(string name, params Type[] components)
        {
            return Engine.CreatePrefab(name, root =>
            {
                foreach (Type component in components)
                {
                    root.AddComponent(component);
                }
                Filler.Fill(root);
            });
        }

        /// <summary>
        /// A fireball is a trigger box; its tag tells whose it is to the fireball it meets.
        /// </summary>
        private static GameObject Fireball(string tag, bool player)
        {
            GameObject prefab = Prefab(tag, typeof(BoxCollider2D), typeof(Fireball));
            prefab.tag = tag;
            prefab.GetComponent<Collider2D>().isTrigger = true;
            prefab.GetComponent<Fireball>().IsPlayerFireball = player;
            return prefab;
        }

        /// <summary>
        /// The player's chibi avatar that a boss attack shows in place of the player.
        /// </summary>
        private static GameObject Chibi(GameObject root)
        {
            return Filler.Child(root.transform, "ChibiDiceRangerAvatar", typeof(Animator));
        }
    }
}
