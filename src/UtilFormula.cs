/*
 * Computes game balance numbers: base life and attack from level, the skill parameters X, Y, Z and
 * R chosen by skill class id, fight capability, and cash costs and sale prices. Base values grow
 * by the factor 1.035265 per level, which about doubles every 20 levels, and calcBasicValue adds a
 * level-band multiplier on top. The overloads taking SgmrzGeneral or combat objects only read
 * level, quality and effect values and call the int overloads, which hold the math. Fractional
 * results mostly pass through Round, and a few methods read shared state from Singleton managers.
 */
using System;
using System.Collections.Generic;
using U2D.DesignPattern;
public class UtilFormula
    {
        /// <summary>
        /// Rounds half up by adding 0.5 and letting the int cast truncate: 166.67 becomes 167, 2.5
        /// becomes 3, 2.49 becomes 2. Most formulas below pass through this, so changing it shifts
        /// nearly every stat by up to one point.
        /// </summary>
        public static int Round(double value)
        {
            return (int)(value + 0.5);
        }        

        #region 英雄推图公式
        //计算玩家基础生命
        public static int calcPlayerBasicLife(int level)
        {
            // Life is one sixth of the shared base value. At level 20 the base value is 1000, so
            // life is Round(166.67) = 167.
            int basicValue = calcPlayerBasicValue(level);
            int playerBasicLife = Round(1.0 * basicValue / 6);
            return playerBasicLife;
        }

        //计算玩家基础攻击
	    public static int calcPlayerBasicAttack(int level)
        {
            // Divides the same base value by 7 and then by 6, that is by 42. Level 20 gives 1000 /
            // 42 = 23.81, rounded to 24.
            int basicValue = calcPlayerBasicValue(level);
            int playerBasicAttack = Round(1.0 * basicValue / 7 / 6);
            return playerBasicAttack;
        }


        //计算玩家基础属性值
	    public static int calcPlayerBasicValue(int level)
        {
            // 500 times 1.035265 to the power level; since the factor about doubles every 20
            // levels, level 0 gives 500, level 20 gives 1000 and level 40 gives 2000.
            return Round(Math.Pow(1.035265, level) * 5 * 100);
        }

        //计算英雄基础生命值
        public static int calcGeneralLife(int level, int star, int basicLifeEffect)
        {

            // General life uses the banded calcBasicValue rather than calcPlayerBasicValue, so the
            // band multiplier and the life effect both scale it before the division by 6. Level 20
            // with effect 100 gives 1000 / 6, rounded to 167.
            int basicValue = calcBasicValue(level, basicLifeEffect);

            int generalBasicLife = Round(1.0 * basicValue / 6);

            return generalBasicLife;
        }

        //计算英雄基础生命
        public static int calcGeneralLife(SgmrzGeneral general )
        {
            // Reads level, star and the life effect from the general and defers to the int
            // overload, so both paths give the same number.
            int level = general.Level;
            int star = general.Star;

            int basicLifeEffect = general.GetBasicLifeEffect();

            return calcGeneralLife(level, star, basicLifeEffect);
        }

        //计算英雄基础攻击值
        public static int calcGeneralAttack(SgmrzGeneral general)
        {
            // Like the life overload, this only gathers level and the attack effect; the formula
            // is in the int overload.
            int level = general.Level;
            int basicAttackEffect = general.GetBasicAttackEffect();

            return calcGeneralAttack(level, basicAttackEffect);
        }

        public static int calcGeneralAttack(int level, int basicAttackEffect)
        {
            // General attack is the banded base value itself with no further divisor, unlike
            // player attack, which divides by 42. Level 40 with effect 100 gives 2140.
            return calcBasicValue(level, basicAttackEffect);
        }

        //计算英雄品阶战力常数
        public static int getEffectX1Value(int quality)
        {
           // Quality 1 to 5 maps to 0 to 4 steps; any other quality keeps 0 and is treated like
           // quality 1.
           int coeffValue = 0;
           switch (quality)
            {
               case 1://白
                   coeffValue = 0;
                   break;
               case 2://绿
                   coeffValue = 1;
                   break;
               case 3://蓝
                   coeffValue = 2;
                   break; 
               case 4://紫
                   coeffValue = 3;
                   break;
               case 5://橙
                   coeffValue = 4;
                   break;
           }

            // Each quality step adds 10 to a base of 100, giving 100, 110, 120, 130 or 140. The Y,
            // Z and R formulas divide this value, and this 100 to 140 range keeps subtractions
            // such as / 10 - 9 positive.
            int result = 10 * coeffValue + 100;

            return result;
        }

        //计算怪物生命值
        public static int calcCombatMonsterLife(SgmrzCombatMonster monster)
        {
            // Monster life is the level-based player life plus the MaxLife of every combat general
            // the monster returns. FromType 0 and 1 run the same sum; any other FromType leaves
            // the result at 0. Example: level 20 with generals of 300 and 200 MaxLife gives 167 +
            // 500 = 667.
            int result = 0;
            if (monster.FromType == 0)
            {
                int level = monster.Level;
                result = calcPlayerBasicLife(level);

                List<SgmrzCombatGeneral> generals = monster.GetAllCombatGeneral();
                foreach (SgmrzCombatGeneral cg in generals)
                {
                    result += cg.MaxLife;
                }
   
            }
            else if (monster.FromType == 1)
            {
                result = calcPlayerBasicLife(monster.Level);

                List<SgmrzCombatGeneral> generals = monster.GetAllCombatGeneral();
                foreach (SgmrzCombatGeneral cg in generals)
                {
                    result += cg.MaxLife;
                }
            }
            return result;
        }

        //计算怪物攻击力
        public static int calcCombatMonsterAttack(SgmrzCombatMonster monster)
        {
            // Monster attack uses only the level-based player attack; unlike life, generals add
            // nothing. FromType values other than 0 and 1 give 0.
            int result = 0;
            if (monster.FromType == 0)
            {
                result = calcPlayerBasicAttack(monster.Level);
            }
            else if (monster.FromType == 1)
            {
                result = calcPlayerBasicAttack(monster.Level);
            }
            return result;
        }

        //计算玩家生命底
        public static int calcCombatPlayerLife(SgmrzCombatPlayer player)
        {
            int result = 0;
        
            // Same sum as monster life without any FromType check: base life for the player level
            // plus each combat general's MaxLife.
            result = calcPlayerBasicLife(player.Level);

            List<SgmrzCombatGeneral> generals = player.GetAllCombatGeneral();
            foreach (SgmrzCombatGeneral cg in generals)
            {
                 result += cg.MaxLife;
            }
            

            return result;
        }

        //计算玩家底攻
        public static int calcCombatPlayerAttack(SgmrzCombatPlayer player)
        {
            int result = 0;

            // Only the player level counts; combat generals do not raise the returned attack.
            result = calcPlayerBasicAttack(player.Level);
     
            return result;
        }
        #endregion

        #region AI公式
        public static int calcStrengthNeedCash(int level, int viceNum)
        {
            // Cost grows linearly in both inputs: level 5 with viceNum 3 costs 5 * 3 * 10 = 150,
            // and zero in either input gives 0.
            return level * viceNum * 10;
        }

        public static int calcGeneralTransformCash(SgmrzGeneral general)
        {
            //返回一个固定值
            return 500;

        }

        public static int calcGeneralExpToNextLevel(int level, int quality)
        {
            return Singleton<GeneralStrengthMgr>.Instance.getNeedExpByLevel(level);
        }

        public static int calcSkeletonDamage(SgmrzCombatCharacter player, int redSkeleton, int whiteSkeleton)
        {
            // Each red skeleton counts three times as much as a white one; 2 red and 1 white give
            // 7 times the character's Attack.
            int reduce = 3 * redSkeleton + whiteSkeleton;
            return reduce * player.Attack;
        }

        public static int calcRuneEnergy(int num, double rate)
        {
            return num;
        }

        #endregion


        #region 千图
        /// <summary>
        /// The shared curve 500 * 1.035265^level is scaled by qualityEffect / 100 and by a band
        /// factor k / 10000; the * 100 and / 1000000 together produce exactly that scale. Level 40
        /// with qualityEffect 100 gives 2000.04 * 1.07 = 2140.04, rounded to 2140.
        /// </summary>
        public static int calcBasicValue(int level, int qualityEffect)
        {
            // Bands are tested in ascending order, so a level takes the first band whose bound it
            // does not exceed. Up to level 20 the factor is 10000, i.e. 1.0; some neighbouring
            // bands share a factor: 41 to 60 use 12305, 71 to 90 use 15180, 101 to 120 use 18696,
            // and 131 and above use 21402.
            if (level <= 20)
            {
                return Round(Math.Pow(1.035265, level) * 5 * qualityEffect * 100 * 10000 / 1000000);
            }
            else if (level <= 40)
            {
                return Round(Math.Pow(1.035265, level) * 5 * qualityEffect * 100 * 10700 / 1000000);
            }
            else if (level <= 50)
            {
                return Round(Math.Pow(1.035265, level) * 5 * qualityEffect * 100 * 12305 / 1000000);
            }
            else if (level <= 60)
            {
                return Round(Math.Pow(1.035265, level) * 5 * qualityEffect * 100 * 12305 / 1000000);
            }
            else if (level <= 70)
            {
                return Round(Math.Pow(1.035265, level) * 5 * qualityEffect * 100 * 13225 / 1000000);
            }
            else if (level <= 80)
            {
                return Round(Math.Pow(1.035265, level) * 5 * qualityEffect * 100 * 15180 / 1000000);
            }
            else if (level <= 90)
            {
                return Round(Math.Pow(1.035265, level) * 5 * qualityEffect * 100 * 15180 / 1000000);
            }
            else if (level <= 100)
            {
                return Round(Math.Pow(1.035265, level) * 5 * qualityEffect * 100 * 16236 / 1000000);
            }
            else if (level <= 110)
            {
                return Round(Math.Pow(1.035265, level) * 5 * qualityEffect * 100 * 18696 / 1000000);
            }
            else if (level <= 120)
            {
                return Round(Math.Pow(1.035265, level) * 5 * qualityEffect * 100 * 18696 / 1000000);
            }
            else if (level <= 130)
            {
                return Round(Math.Pow(1.035265, level) * 5 * qualityEffect * 100 * 20064 / 1000000);
            }
            else if (level <= 140)
            {
                return Round(Math.Pow(1.035265, level) * 5 * qualityEffect * 100 * 21402 / 1000000);
            }
            else 
            {
                return Round(Math.Pow(1.035265, level) * 5 * qualityEffect * 100 * 21402 / 1000000);
            }
        }

        //计算参数x
        public static double calcSkillEffectX(SgmrzGeneral general, ActiveSkill skill)
        {

            // Passes the skill's ClassId and the general's quality, attack effect and level to the
            // int overload, so both give the same value.
            int skillPicId = skill.ClassId;
            int attackEffect = general.GetBasicAttackEffect();
            int level = general.Level;

            return calcSkillEffectX(skillPicId, general.GetQuality(), attackEffect, level);
        }

        /// <summary>
        /// Picks a divisor by skill class id and returns the general's attack divided by it,
        /// rounded to a whole number although the type is double. With attack 1000, class 8001
        /// gives 143, 8006 gives 100, 8041 gives 50 and 8086 gives 250. Ids matched by no branch
        /// return 0.0.
        /// </summary>
        public static double calcSkillEffectX(int classId, int quality, int basicAttackEffect, int level)
        {
            int basicAttack = calcGeneralAttack(level, basicAttackEffect);

            double effectX = 0.0;
            // Ids are grouped in ranges, mostly of five, that never overlap, so branch order does
            // not change the result.
            if (classId == 8001 || classId ==8002 || classId == 8003 || classId == 8004 || classId ==8005)//横排伤害
            {
 
                effectX = Round(1.0 * basicAttack / 7);
                return effectX;

            }
            else if (classId == 8006 || classId ==8007 || classId == 8008 || classId == 8009 || classId ==8010)//竖排伤害
            {
                effectX = Round(1.0 * basicAttack / 10);
                return effectX;


            }

            else if (classId == 8011 || classId ==8012 || classId == 8013 || classId ==8014 || classId == 8015)//对角线伤害
            {
                effectX = Round(1.0 * basicAttack / 10);
                return effectX;

            }
            else if (classId == 8016 ||  classId ==8017 || classId == 8018 ||  classId ==8019 || classId ==8020)//“十”字型伤害
            {
                effectX = Round(1.0 * basicAttack / 8);
                return effectX;

            }

            else if (classId ==8021 || classId ==8022 || classId ==8023 || classId ==8024 || classId ==8025)//“X”字型伤害
            {
                effectX = Round(1.0 * basicAttack / 8);
                return effectX;

            }
            else if (classId ==8026 || classId ==8027 || classId ==8028 || classId ==8029 || classId ==8030)//全屏伤害减数目
            {
                effectX = Round(1.0 * basicAttack / 11);
                return effectX;

            }
            else if (classId ==8031 || classId ==8032 || classId ==8033 || classId ==8034 || classId ==8035)//横排反射伤害
            {
                effectX = Round(1.0 * basicAttack / 8);
                return effectX;
               
            }
            else if (classId ==8036 || classId ==8037 || classId ==8038 || classId ==8039 || classId ==8040)//直接伤害
            {
                effectX = Round(1.0 * basicAttack / 7);
                return effectX;

            }
            else if (classId ==8081 || classId ==8082 || classId ==8083 || classId ==8084 || classId ==8085)//拷贝技能
            {
                effectX = Round(1.0 * basicAttack / 8);
                return effectX;

            }
            else if (classId ==8041 || classId ==8042 || classId ==8043 || classId ==8044 || classId ==8045 ||
                           classId ==8046 || classId ==8047 || classId ==8048 || classId ==8049 || classId ==8050 ||
                           classId ==8051 || classId ==8052 || classId ==8053 || classId ==8054 || classId ==8055)//静态技能
            {
                // This group spans fifteen ids, 8041 to 8055, and gets attack / 20, so attack 1000
                // gives 50.
                effectX = Round(1.0 * basicAttack / 20);
                return effectX;

            }
            else if (classId ==8056 || classId ==8057 || classId ==8058 || classId ==8059 || classId ==8060 ||
                           classId ==8061 || classId ==8062 || classId ==8063 || classId ==8064 || classId ==8065 ||
                           classId ==8071 || classId ==8072 || classId ==8073 || classId ==8074 || classId ==8075 ||
                           classId ==8066 || classId ==8067 || classId ==8068 || classId ==8069 || classId ==8070 ||
                           classId ==8076 || classId ==8077 || classId ==8078 || classId ==8079 || classId ==8080)//概率技能
            {
                 effectX = Round(1.0 * basicAttack / 6);
                 return effectX;

            }
            else if (classId ==8086 || classId ==8087 || classId ==8088 || classId ==8089 || classId ==8090)//符文强化
            {
                effectX = Round(1.0 * basicAttack / 4);
                return effectX;

            }
            else if (classId ==8091 || classId ==8092 || classId ==8093 || classId ==8094 || classId ==8095)//符文炸开伤害
            {
                 effectX = Round(1.0 * basicAttack / 6);
                 return effectX;

            }
            else if (classId ==8096 || classId ==8097 || classId ==8098 || classId ==8099 || classId ==8100)//符文归类伤害
            {
                effectX = Round(1.0 * basicAttack / 20);
                return effectX;

            }
            else if (classId ==8101 || classId ==8102 || classId ==8103 || classId ==8104 || classId ==8105)//消除符文伤害
            {
                effectX = Round(1.0 * basicAttack / 20);
                return effectX;

            }
            else if (classId ==8106 || classId ==8107 || classId ==8108 || classId ==8109 || classId ==8110) //符文转换
            {
                effectX = Round(1.0 * basicAttack / 4);
                return effectX;

            }
            else if (classId ==8111 || classId ==8112 || classId ==8113 || classId ==8114 || classId ==8115)//炸弹转化
            {
                effectX = Round(1.0 * basicAttack / 7);
                return effectX;

            }
            else if (classId ==8116 || classId ==8117 || classId ==8118 || classId ==8119 || classId ==8120)//召唤兵临时增加攻血
            {
                effectX = Round(1.0 * basicAttack / 9);
                return effectX;

            }
            else if (classId ==8121 || classId ==8122 || classId ==8123)//槽位技能
            {
                effectX = Round(1.0 * basicAttack / 13);
                return effectX;

            }
            else if (classId ==8124 || classId ==8125) //槽位技能-符文分裂
            {
                effectX = Round(1.0 * basicAttack / 13);
                return effectX;

            }
            else if (classId ==8126 || classId ==8127 || classId ==8128 || classId ==8129 || classId ==8130 ||
                           classId ==8131 || classId ==8132 || classId ==8133 || classId ==8134 || classId ==8135 ||
                           classId ==8136 || classId ==8137 || classId ==8138 || classId ==8139 || classId ==8140 ||
                           classId ==8141 || classId ==8142 || classId ==8143 || classId ==8144 || classId ==8145 ||
                           classId ==8146 || classId ==8147 || classId ==8148 || classId ==8149 || classId ==8150)//被动血量技能开始
            {
                effectX = Round(1.0 * basicAttack / 20);
                return effectX;

            }
            else if (classId ==8151 || classId ==8152)
            {
                effectX = Round(1.0 * basicAttack / 13);
                return effectX;

            }
            else if (classId ==8153 || classId ==8154)
            {
                effectX = Round(1.0 * basicAttack / 12);
                return effectX;

            }
            else if (classId ==8155)
            {
                effectX = Round(1.0 * basicAttack / 11);
                return effectX;
            }
            else if (classId ==8156 || classId ==8157)
            {
                // From here on divisors may be fractional: 1000 / 13.5 = 74.07, rounded to 74.
                effectX = Round(1.0 * basicAttack / 13.5);
                return effectX;

            }
            else if (classId ==8158 || classId ==8159)
            {
                effectX = Round(1.0 * basicAttack / 12.5);
                return effectX;

            }
            else if (classId ==8160)
            {
                effectX = Round(1.0 * basicAttack / 11.5);
                return effectX;

            }
            else if (classId ==8161 || classId ==8162)
            {
                effectX = Round(1.0 * basicAttack / 12.0);
                return effectX;

            }
            else if (classId ==8163 || classId ==8164)
            {
                effectX = Round(1.0 * basicAttack / 11.0);
                return effectX;

            }
            else if (classId ==8165)
            {
                effectX = Round(1.0 * basicAttack / 10.0);
                return effectX;

            }
            else if (classId ==8166 || classId ==8167)
            {
                effectX = Round(1.0 * basicAttack / 13.5);
                return effectX;

            }
            else if (classId ==8168 || classId ==8169)
            {
                effectX = Round(1.0 * basicAttack / 12.5);
                return effectX;

            }
            else if (classId ==8170)
            {
                effectX = Round(1.0 * basicAttack / 11.5);
                return effectX;

            }
            else if (classId ==8171 || classId ==8172)
            {
                effectX = Round(1.0 * basicAttack / 12.5);
                return effectX;

            }
            else if (classId ==8173 || classId ==8174)
            {
                effectX = Round(1.0 * basicAttack / 11.5);
                return effectX;

            }
            else if (classId ==8175)
            {
                effectX = Round(1.0 * basicAttack / 10.5);
                return effectX;
            }
            // Reached only by ids that no branch lists; effectX is still 0.0.
            return effectX;
        }

        //计算参数y
        public static double calcSkillEffectY(SgmrzGeneral general, ActiveSkill skill)
        {

            // Same forwarding as the X overload, using skill.ClassId.
            int classId = skill.ClassId;
            int attackEffect = general.GetBasicAttackEffect();
            int level = general.Level;

            return calcSkillEffectY(classId, general.GetQuality(), attackEffect, level);
        }

        /// <summary>
        /// Most branches scale the quality value from getEffectX1Value rather than attack; only the
        /// 8011 to 8015 group uses attack / 20. Two result styles are mixed: some branches round to
        /// a whole number, others keep two decimals, and several ids return 0.0 outright.
        /// </summary>
        public static double calcSkillEffectY(int classId, int quality, int basicAttackEffect, int level)
        {
            int attack = calcGeneralAttack(level, basicAttackEffect);
            int qualityEffect = getEffectX1Value(quality);
            double effectY = 0.0;

            if (classId == 8001 || classId ==8002 || classId == 8003 || classId ==8004 || classId ==8005)//横排伤害
            {
                // Truncates to two decimals instead of rounding: quality 2 gives 110 / 32 =
                // 3.4375, times 100 is 343.75, cast to 343, so 3.43. The same pattern keeps two
                // decimals for 8021 to 8025, the probability group, 8099, 8111 to 8115 and others
                // below.
                effectY = ((int)(1.0 * qualityEffect / 32 * 100)) / 100.0;
                return effectY;

            }
            else if (classId ==8006 || classId ==8007 || classId ==8008 || classId ==8009 || classId ==8010)//竖排伤害
            {
                // This group rounds to a whole number instead: 110 / 40 = 2.75 becomes 3, 100 / 40
                // = 2.5 becomes 3, and 140 / 40 = 3.5 becomes 4.
                effectY = Round(1.0 * qualityEffect / 40);
                return effectY;

            }
 
            else if (classId ==8011 || classId ==8012 || classId ==8013 || classId ==8014 || classId ==8015)//对角线伤害
            {
                // The only Y branch that reads attack: level 20 with effect 100 gives 1000 / 20 =
                // 50.
                effectY = Round(1.0 * attack / 20);
                return effectY;

            }
            else if (classId ==8016 || classId ==8017 || classId ==8018 || classId ==8019 || classId ==8020)//“十”字型伤害
            {
                effectY = Round(1.0 * qualityEffect / 30);
                return effectY;

            }
            else if (classId ==8021 || classId ==8022 || classId ==8023 || classId ==8024 || classId ==8025)//“X”字型伤害
            {
                effectY = ((int)(1.0 * qualityEffect / 16 * 100)) / 100.0;
                return effectY;
            }
            else if (classId ==8031 || classId ==8032 || classId ==8033 || classId ==8034 || classId ==8035)//横排反射伤害
            {
                effectY = Round(1.0 * qualityEffect / 40);
                return effectY;
            }

            else if (classId ==8056 || classId ==8057 || classId ==8058 || classId ==8059 || classId ==8060 ||
                           classId ==8061 || classId ==8062 || classId ==8063 || classId ==8064 || classId ==8065 ||
                           classId ==8071 || classId ==8072 || classId ==8073 || classId ==8074 || classId ==8075 ||
                           classId ==8066 || classId ==8067 || classId ==8068 || classId ==8069 || classId ==8070 ||
                           classId ==8076 || classId ==8077 || classId ==8078 || classId ==8079 || classId ==8080)//概率技能
            {
                effectY = ((int)(1.0 * qualityEffect / 10 * 100)) / 100.0;
                return effectY;
            }
            else if (classId ==8086 || classId ==8087 || classId ==8088)//符文强化自身
            {
                return 0.0;

            }
            else if (classId ==8089 || classId ==8090)//符文强化
            {
                // Quality values 100 to 140 give 1 to 5 here; 110 gives 11 - 9 = 2.
                effectY = Round(1.0 * qualityEffect / 10 - 9);
                return effectY;

            }
            else if (classId ==8121 || classId ==8122 || classId ==8123)//槽位技能-怒气
            {
                // Quality values 100 to 140 give 6 to 10 here.
                effectY = Round(1.0 * qualityEffect / 10 - 4);
                return effectY;

            }
            else if (classId ==8124 || classId ==8125) //槽位技能-符文分裂
            {
                return 0.0;
            }
            else if (classId ==8096 || classId ==8097 || classId ==8098) //符文归类
            {
                return 0.0;
            }
            else if (classId ==8099 || classId ==8100) //符文归类
            {
                effectY = ((int)(1.0 * qualityEffect / 80 * 100)) / 100.0;
                return effectY;
            }
            else if (classId ==8111 || classId ==8112 || classId ==8113 || classId ==8114 || classId ==8115)//炸弹转化
            {
                effectY = ((int)(1.0 * qualityEffect / 16 * 100)) / 100.0;
                return effectY;

            }
            else if (classId ==8116 || classId ==8117 || classId ==8118 || classId ==8119 || classId ==8120)//召唤兵临时增加攻血
            {
                effectY = Round(1.0 * qualityEffect / 30);
                return effectY;

            }
            else if (classId ==8091 || classId ==8092 || classId ==8093)
            {
                return 0.0;
            }
            else if (classId ==8094 || classId ==8095)
            {
                effectY = ((int)(1.0 * qualityEffect / 10 * 100)) / 100.0;
                return effectY;

            }
            else if (classId ==8041 || classId ==8042 || classId ==8043)
            {

                return 0.0;

            }
            else if (classId ==8046 || classId ==8047 || classId ==8048)
            {
                return 0.0;

            }
            else if (classId ==8051 || classId ==8052 || classId ==8053)
            {
                return 0.0;

            }
            else if (classId ==8044 || classId ==8045)
            {
                effectY = ((int)(1.0 * qualityEffect / 10 * 100)) / 100.0;
                return effectY;

            }
            else if (classId ==8049 || classId ==8050)
            {
                effectY = ((int)(1.0 * qualityEffect / 10 * 100)) / 100.0;
                return effectY;

            }
            else if (classId ==8054 || classId ==8055)
            {
                effectY = ((int)(1.0 * qualityEffect / 10 * 100)) / 100.0;
                return effectY;

            }
            else if (classId ==8101 || classId ==8102 || classId ==8103 || classId ==8104 || classId ==8105)//消除符文伤害
            {
                effectY = Round(1.0 * qualityEffect / 40);
                return effectY;

            }

            else if (classId ==8126 || classId ==8127 || classId ==8128 || classId ==8129 || classId ==8130 ||
                           classId ==8131 || classId ==8132 || classId ==8133 || classId ==8134 || classId ==8135 ||
                           classId ==8136 || classId ==8137 || classId ==8138 || classId ==8139 || classId ==8140 ||
                           classId ==8141 || classId ==8142 || classId ==8143 || classId ==8144 || classId ==8145 ||
                           classId ==8146 || classId ==8147 || classId ==8148 || classId ==8149 || classId ==8150)
            {
                effectY = Round(1.0 * qualityEffect / 10);
                return effectY;

            }
            else if (classId ==8036 || classId ==8037 || classId ==8038 || classId ==8039 || classId ==8040)//直接伤害
            {
                effectY = Round(1.0 * qualityEffect / 20);
                return effectY;

            }
            // Ids with no branch above, such as 8026 to 8030, 8081 to 8085, 8106 to 8110 and 8151
            // upward, get 0.0.
            return effectY;
        }

        //计算参数Z
        public static double calcSkillEffectZ(SgmrzGeneral general, ActiveSkill skill)
        {

            int classId = skill.ClassId;

            int level = general.Level;
            // Unlike the X, Y and R overloads, this one converts quality with getEffectX1Value
            // before the call, because the int overload takes the converted 100 to 140 value, not
            // the raw quality.
            int qualityEffect = getEffectX1Value(general.GetQuality());

            return calcSkillEffectZ(classId, qualityEffect,level);
        }

        /// <summary>
        /// Only 8124 and 8125 give a non-zero Z; 8121 to 8123 set 0 explicitly and every other id
        /// takes the default, also 0.
        /// </summary>
        public static double calcSkillEffectZ(int classId, int effectX1Value, int level)
        {
            double effectZ = 0.0;

            switch (classId)
            {
                case 8121:
                case 8122:
                case 8123:
                    effectZ = 0;
                    break;
                case 8124:
                case 8125:
                    // effectX1Value must already be on the 100 to 140 scale: 130 gives 13 - 8 = 5.
                    // A raw quality such as 3 would give Round(-7.7), which comes out as -7.
                    effectZ = Round(1.0 * effectX1Value / 10 - 8);
		            break;
		        default:
		            break;
            }
    
            return effectZ;
        }

        //计算参数R
        public static double calcSkillEffectR(SgmrzGeneral general, ActiveSkill skill)
        {
            int classId = skill.ClassId;

            int level = general.Level;
            return calcSkillEffectR(classId, general.GetQuality(), general.GetBasicAttackEffect(), level);
        }

        /// <summary>
        /// Computes attack and the quality value for every id, but only 8124 and 8125 use them;
        /// every other id returns 0.
        /// </summary>
        public static double calcSkillEffectR(int classId, int quality, int attackEffect, int level)
        {

            int attack = calcGeneralAttack(level, attackEffect);
            int qualityEffect = getEffectX1Value(quality);

            double effectR = 0.0;

            switch (classId)
            {
                case 8121:
                case 8122:
                case 8123:
                        effectR = 0;
			            break;
                case 8124:
                case 8125:
                        // Attack / 24 scaled by the quality value as a percentage: attack 1000
                        // with quality value 120 gives 41.67 * 1.2 = 50.
                        effectR = Round(1.0 * attack / 8 / 3 * qualityEffect / 100);
                        break;
                default:
                    break;
            }

            return effectR;
        }

        //计算英雄战力
        public static int calcGeneralFightCapability(int level, int quality, int extraLife, int extraAttack)
        {
            // Level multiplier from ascending bands, first match wins: up to 20 is 1.0, 21 to 40
            // is 1.07, 41 to 60 is 1.22, and above 130 is 1.80.
            double dLevel = 0.0;
            if (level <= 20)
            {
                dLevel = 1.0;
            }
            else if (level <= 40)
            {
                dLevel = 1.07;
            }
            else if (level <= 60)
            {
                dLevel = 1.22;
            }
            else if (level <= 70)
            {
                dLevel = 1.29;
            }
            else if (level <= 90)
            {
                dLevel = 1.44;
            }
            else if (level <= 100)
            {
                dLevel = 1.51;
            }
            else if (level <= 120)
            {
                dLevel = 1.66;
            }
            else if (level <= 130)
            {
                dLevel = 1.73;
            }
            else
            {
                dLevel = 1.80;
            }
            // 100^1.1 is about 158.49, so level 20 gives Round(158.49 * 1.0 + 20) = 178.
            int first = Round(Math.Pow(100, 1.1) * dLevel + level);

            //品阶战力常数
            double dQuality = 0.0;
            // Uses the raw quality 1 to 5 as an exponent, not the getEffectX1Value scale; any
            // other quality leaves 0, so 1.23^0 = 1.
            switch (quality)
            {
                case 1:
                    dQuality = 1.0;
                    break;
                case 2:
                    dQuality = 2.0;
                    break;
                case 3:
                    dQuality = 3.0;
                    break;
                case 4:
                    dQuality = 4.0;
                    break;
                case 5:
                    dQuality = 5.0;
                    break;
            }
            // Level 20, quality 1: 158.49 + 20 * 1.23 = 183.09, rounded to 183, so the total is
            // 178 + 183 = 361. Quality raises the level term geometrically; quality 5 multiplies
            // the level by about 2.82.
            int last = Round(Math.Pow(100, 1.1) + level * Math.Pow(1.23, dQuality));

            return first + last;
        }

        //计算玩家基础战力
        public static int calcPlayerBasicFightCapability(SgmrzPlayer player)
        {
            // Level 30 gives 450.
            return player.Level * 15;
        }

        //计算玩家总战力
        public static int calcPlayerTotalFightCapability(SgmrzPlayer player)
        {
            int total = calcPlayerBasicFightCapability(player);

             // The generals come from the GeneralMgr singleton's combat list, not from the player
             // argument. Each adds its own capability with extra life and attack passed as 0; a
             // null or empty list leaves only the player part.
             List<SgmrzGeneral> combats = Singleton<GeneralMgr>.Instance.GetAllCombatGeneral();
             if (null != combats && combats.Count != 0)
             {
                 foreach (SgmrzGeneral general in combats)
                 {
                    total += calcGeneralFightCapability(general.Level, general.GetQuality(), 0, 0);
                 }
            }
            return total;
        }
        #endregion

        //计算干破冲锋伤害公式
        public static int calcGpcmDamage(SgmrzCombatCharacter player, int count)
        {
            int attack = player.Attack;
            // Each of the first two hits is worth a quarter of attack and each hit beyond two is
            // worth half: count 4 with attack 100 gives (1 + 0.5) * 100 = 150, count 2 gives 50.
            // The cast truncates instead of calling Round.
            return (int)((0.25 * (count) + 0.25*Math.Max((count-2), 0) ) * attack);
        }

        //征伐魔界公式
        public static int calcZbmmBasicArm(int infantry_num, int cavalry_num)
        {
            return 0;
        }

        public static int calcZbmmAllArm(int destroyTimes, int score, SgmrzCombatCharacter player)
        {
            return 0;
        }

        //武将强化公式
        public static int calcGeneralStrengthNeedCash(int level)
        {
            // The value stored in vipLevel comes from GetSubCashRate for the current player's
            // VipLevel and is used as a percent discount.
            int vipLevel = U2D.DesignPattern.Singleton<VipMgr>.Instance.GetSubCashRate(U2D.DesignPattern.Singleton<MeMgr>.Instance.GetMe().VipLevel);


            int result = level * 80;

            // Integer math truncates the discount: level 10 costs 800, and a rate of 15 removes
            // 12000 / 100 = 120, leaving 680. A rate of 0 keeps the full price.
            return (result - result * vipLevel / 100);
        }

        public static int GetItemSellCash(ShowItem item)
        {
            return item.transformCash;
        }

        public static int GetBookSellCash(ShowBook book)
        {
            // Level 4 sells for 200.
            return 50 * book.Level;
        }

        public static int GetGeneralSellCash(ShowGeneral general)
        {
            // Price is looked up by quality and then star; within qualities 1 to 4, any star other
            // than 1, 2 or 3 falls back to the star-1 price. Quality 3 with star 2 gives 10000,
            // and quality 2 with star 5 gives 1000.
            if (general.quality == 1)
            {
		        if(general.star==1)
		            return 100;
		        if(general.star==2)
                    return 200;
                if (general.star == 3)
                    return 400;
                return 100;
            }
	        else if(general.quality==2)
	        {
		        if(general.star==1)
                    return 1000;
                if (general.star == 2)
                    return 2000;
                if (general.star == 3)
                    return 4000;
                return 1000;
	        }
	        else if(general.quality==3)
	        {
		        if(general.star==1)
                    return 8000;
                if (general.star == 2)
                    return 10000;
                if (general.star == 3)
                    return 12000;
                return 8000;
	        }
	        else if(general.quality==4)
	        {
		        if(general.star==1 )
                    return 24000;
                if (general.star == 2)
                    return 28000;
                if (general.star == 3)
                    return 30000;
                return 24000;
	        }
	        else if(general.quality==5)
	        {
		          // Quality 5 has one price for every star.
		          return 50000;
	        }
            // Qualities outside 1 to 5 sell for 0.
            return 0;
        }
    }
