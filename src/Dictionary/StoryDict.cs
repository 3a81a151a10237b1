/*
 * Supplies per-stage tutorial hints and dialogue scripts, keyed by stage number, through static
 * methods that keep no state. Each Has method says whether its matching Get method has content for
 * a stage, so a check can come before the fetch. The two story checks return false for the
 * Halloween event stage type read from StageData, but the Get methods ignore that flag and return
 * content anyway. Scripts are new string arrays built on every call, so lines that splice in
 * PlayerData.username show whatever name is set at that moment. Unknown stages give an empty
 * string or an empty array, never null.
 */
using Common;
using System;
using System.Collections.Generic;

namespace Dictionary
{
    /// <summary>
    /// Has no fields and an empty constructor; every method is static and is reached through the
    /// class name.
    /// </summary>
    public class StoryDict
    {
        public StoryDict()
        {
        }

        /// <summary>
        /// Returns true for exactly the eight stages that GetHint fills: 1, 2, 5, 15, 16, 22, 29
        /// and 55. A new hint needs the same case in both switches, or this check and GetHint will
        /// disagree.
        /// </summary>
        public static bool HasHint(int stageNum)
        {
            // Unlike the story checks, hints are not turned off for the Halloween event stage
            // type.
            switch (stageNum)
            {
                case 1:
                case 2:
                case 5:
                case 15:
                case 16:
                case 22:
                case 29:
                case 55:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Picks the hint text by stage. res starts as String.Empty and only a matching case
        /// replaces it, so stage 3 returns an empty string.
        /// </summary>
        public static String GetHint(int stageNum)
        {
            String res = String.Empty;
            switch (stageNum)
            {
                // Only the hints for stages 1, 2 and 5 contain an explicit newline, which splits
                // each into two lines.
                case 1:
                    res = "Enemy Tower will spawn monster periodically.\nSummon your own monsters to counter them.";
                    break;
                case 2:
                    res = "Each monster has their weakness and strong type.\nFor example range is good for flying but weak for tank.";
                    break;
                case 5:
                    res = "Poisoned block will spread to its neighbors.\n You can destroy the block near it to remove poisoned.";
                    break;
                case 15:
                    res = "DROP the BALL ITEM BLOCK to REMOVE the enemy INVINCIBILITY.";
                    break;
                case 16:
                    res = "Each AREA has its EFFECT on the battle. Beware of the effect.";
                    break;
                case 22:
                    res = "HAZARDous Area. In hazard you CAN NOT MATCH BLOCKS. You need to WAIT TILL the hazard is OFF to continue with blocks.";
                    break;
                case 29:
                    res = "DESTROY the CAGE and then save the fairy.";
                    break;
                case 55:
                    res = "There are monster with the ability to HEAL INFECTED BLOCKS.";
                    break;
            }
            // An unmatched stage number reaches this line with res still String.Empty.
            return res;
        }

        /// <summary>
        /// Says whether GetStoryLines has an opening scene for the stage. The 21 listed stages
        /// return true and any other number returns false.
        /// </summary>
        public static bool HasStoryLines(int stageNum)
        {
            // This guard runs before the stage number is checked, so in the Halloween event stage
            // type even stage 1 reports no opening scene. GetStoryLines itself does not test this
            // flag and would still return the lines.
            if (StageData.statusStageType == StageData.HALLOWEEN_EVENT_STAGE)
            {
                return false;
            }
            // The cases match GetStoryLines exactly. Stage 34 sits after 55 here, which has no
            // effect on the result. Every hint stage is also in this list.
            switch (stageNum)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 9:
                case 10:
                case 15:
                case 16:
                case 21:
                case 22:
                case 28:
                case 29:
                case 41:
                case 42:
                case 54:
                case 55:
                case 34:
                case 47:
                case 60:
                case 67:
                    // Twenty-one stages share this single true result.
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Says whether GetEndStoryLines has a closing scene. Its 15 stages are a subset of the
        /// opening-scene stages, so 16, 22, 29, 34, 42 and 55 have an opening scene but no closing
        /// one.
        /// </summary>
        public static bool HasEndStoryLines(int stageNum)
        {
            // Same Halloween guard as HasStoryLines, tested before the stage number;
            // GetEndStoryLines does not repeat it.
            if (StageData.statusStageType == StageData.HALLOWEEN_EVENT_STAGE)
            {
                return false;
            }
            // Keep these cases in step with GetEndStoryLines, which fills exactly these 15 stages.
            switch (stageNum)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 9:
                case 10:
                case 15:
                case 21:
                case 28:
                case 41:
                case 47:
                case 54:
                case 60:
                case 67:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds the opening dialogue for a stage as an array of script tokens. Every array starts
        /// with a side marker, LS or RS, and ends with E. Dialogue entries are written as a side
        /// letter (L or R), a tilde, a number, a tilde and the spoken text. A scene may switch
        /// markers between lines, and each line keeps its own letter whatever marker came last. R
        /// lines here only use 15 or 16 as their number, while L lines use values from 0 to 17.
        /// </summary>
        public static String[] GetStoryLines(int stageNum)
        {
            // Stages with no case fall through to this zero-length array, so reading Length gives
            // 0 rather than a null error.
            String[] res = new String[0];
            switch (stageNum)
            {
                // Stage 1 has the longest script, 23 entries: LS, 21 left-side lines and E.
                case 1:
                    // PlayerData.username is joined in when the array is built. With the name
                    // Player1 this entry becomes "L~5~Hi Player1 !"; with the empty default that
                    // LoadPref uses for a missing key it becomes "L~5~Hi  !".
                    res = new String[] { "LS", "L~5~Hi " + PlayerData.username + " !",
                                         "L~8~I guess I should welcome you to this world.",
                                         "L~6~I am sorry that I need to impose you on my problem.",
                                         "L~8~But I don't have any other choice.",
                                         "L~8~You are my only hope.",
                                         "L~0~Right now, this world is being invaded by a group of Shamans.", 
                                         "L~7~Unfortunately, they are my friends.",
                                         "L~7~I try to stop them before but failed.",
                                         "L~1~Right now, you are the only one who can stop them.",
                                         "L~8~You will help me right.",
                                         "L~5~Thanks.",
                                         "L~10~...",
                                         "L~1~For now, our first business is that tower.",
                                         "L~3~The tower is built to gather souls from the area.",
                                         "L~1~If this goes on, this world will be sucked dry of souls.",
                                         "L~3~That is why we have to destroy them one by one.",
                                         "L~1~But the tower also has defense mechanism.",
                                         "L~3~They will summon monster to defend themselves.",
                                         "L~2~So we will counter them with our own.",
                                         "L~8~Don't worry, I am with you. I will guide you when you need me.",
                                         "L~3~Now, let's do this.",
                                         "E"};
                    break;
                case 2:
                    res = new String[] {"LS", "L~2~Ok " + PlayerData.username + "! This is the next one",
                                        "L~3~Before we start, I will explain to you a little about the tower.",
                                        "L~0~Each tower will collect souls from their surroundings.",
                                        "L~1~So, each tower will also summon different types of monster.",
                                        "L~0~So, before we head for a battle.",
                                        "L~1~we might need to adjust our strategy to their weakness.",
                                        "L~3~Now let us start.",
                                        "E" };
                    break;
                case 3:
                    res = new String[]{ "LS", "L~0~Guinark is the one who told us to build the towers.",
                                        "L~0~It is still strange how he could know how to build one.",
                                        "L~1~No matter, let's focus on destroying them now.",
                                        "E"};
                    break;
                case 4:
                    res = new String[] { "LS", "L~3~This is the next tower.",
                                         "L~3~Let's quickly wrap this up.",
                                         "E" };
                    break;
                case 5:
                    // Opens with RS and one R line, then switches to LS before the first L line.
                    res = new String[] {"RS","R~15~Aieeeeek...", "LS",
                                        "L~4~A spirit's cry! Over there!",
                                        "R~15~Please help me. It is chasing after me!",
                                        "L~3~Quick, we have to help it! but be careful, that monster is a poisonous one.",
                                        "E" };
                    break;
                case 9:
                    res = new String[] {"RS","R~15~Aieeeeek... . Please somebody!", "LS",                                        
                                        "L~3~Another spirit! Quick!",
                                         "E"};
                    break;
                case 10:
                    // Marker switches can come mid-scene: LS, one L line, then RS, after which R
                    // and L lines alternate under that marker.
                    res = new String[] { "LS", "L~17~So, it is you Pavel!",
                                        "RS", "R~16~Ha ha ha. Now look what we have here. The traitor Vala!",
                                        "L~0~Stop this madness!",
                                        "L~0~What are you guys planning by capturing the spirits?",
                                        "R~16~Humph. There is no need for you to know!",
                                        "R~16~Now just give me that spirit and get out of here.",
                                        "L~17~Never!",
                                        "E" };
                    break;
                case 15:
                    res = new String[] {"LS", "L~17~Pavel!  you have to stop this right now!",
                                        "RS", "R~16~Ha ha ha! What's the point listening to a traitor?",
                                        "L~17~You guys have gone too far!",
                                        "R~16~Don't be naive, Vala! This is all for our glory! Don't you understand!",
                                        "L~7~Urgh, It's useless talking to him",
                                        "L~15~Hey! I will help you guys!",
                                        "L~13~You! What are you doing here!",
                                        "L~15~We, spirits, are granted invicibility protection from the guardian.",
                                        "L~15~But we also know the method to remove them.",
                                        "L~15~Please stop them and free my friend!",
                                        "E"};
                    break;
                case 16:
                    // Stage 16 has both a hint and an opening scene but no closing scene, so
                    // HasEndStoryLines returns false for it.
                    res = new String[] {"LS",
                                        "L~0~It looks like we have passed the Jungle Area.",
                                        "L~8~Right now we are at the Snow Area, you are not cold are you, " + PlayerData.username,
                                        "L~1~Remember, each area has its own effect on the battle.",
                                        "L~0~I believe in this area, some blocks will be frozen.",
                                        "L~1~Make sure you destroy them first to make the battle easier.",
                                        "L~8~Now let us start by destroying this totem.",
                                        "E" };
                    break;
                case 21:
                    // Two entries here, at indices 5 and 11, depend on username.
                    res = new String[] {"LS", "L~0~You! Is that you Nikolai!",
                                        "RS", "R~16~Hum, is that you Vala?",
                                        "R~16~I see so you are the one who drove Pavel away.",
                                        "L~8~It is not me. It is actually " + PlayerData.username + " that defeats Pavel.",
                                        "R~16~Hmm don't be ridiculous, Vala! Only someone like us can control the souls!",
                                        "L~2~Well looks like you guys don't know about everything isn't it!",
                                        "R~16~...",
                                        "R~16~No matter, Guinark's order is clear. I will make sure you are not passing this area.",
                                        "L~0~It looks like so.",
                                        "L~1~Let's do it " + PlayerData.username + "!",
                                        "E" };
                    break;
                case 22:
                    res = new String[] {"LS", "L~7~Damn this hazard is going to slow us down!",
                                        "L~1~Be careful, the hazard will jam our device!",
                                        "L~1~Therefore we can not find more souls!",
                                        "L~1~We need to strategize and manage our souls resources before the hazard comes!",
                                        "E" };
                    break;
                case 28:
                    res = new String[] {"LS", "L~3~Nikolai!",
                                        "RS", "R~16~! ... Vala.",
                                        "L~3~Stop all of this Nikolai. You know what we are doing is wrong!",
                                        "R~16~ ... ",
                                        "R~16~Why! Why are you coming back Vala!",
                                        "R~16~You should have never returned!",
                                        "R~16~There is nothing else I could do now. I will stop you myself.",
                                        "E" };
                    break;
                case 29:
                    res = new String[] {"RS", "R~15~Help! Help!",
                                        "LS", "L~4~Wow look at those! This must be where they kept the fairies!",
                                        "R~15~Please help us!",
                                        "L~3~Quick, we have to help it!",
                                        "E" };
                    break;
                case 34:
                    // Stage 34 has an opening scene only; it is in neither the hint list nor the
                    // closing-scene list.
                    res = new String[] {"LS", "L~17~Hey You! Release the fairies now!",
                                        "RS", "R~16~Waah!! Intruder alert! Waah don't hurt me!",
                                        "L~17~Then release them and leave this place!",
                                        "R~16~Impossible! Master Igna is going to be mad at us!",
                                        "L~17~Then prepared to be hurt!",
                                        "E" };
                    break;
                case 41:
                    res = new String[] {"LS", "L~16~Master Igna! There are intruders!",
                                        "RS", "R~16~What! Who dares to come here!",
                                        "L~17~Ignacy, so you are the one who captures the fairies!",
                                        "R~16~Vala! So the news is right! Prepare to be taken down!",
                                        "L~3~" + PlayerData.username + " prepare yourself!",
                                        "E" };
                    break;
                case 42:
                    res = new String[] { "LS", "L~7~The weather here in desert is bad. The HAZARD can come any time!",
                                         "L~1~Remember, the HAZARD can jam our device!",
                                         "L~1~So, prepare yourself!",
                                         "E"};
                    break;
                case 47:
                    res = new String[] {"LS", "L~17~Arrgh, the heat, the sand!",
                                        "L~12~Do you not find it so annoying!",
                                        "RS", "R~16~Well why don't you turn back and leave now.",
                                        "L~10~Yeah may be it is a good idea.",
                                        "L~4~Wait! What the hell am I saying!",
                                        "L~0~Don't put your idea into my head!",
                                        "E" };
                    break;
                case 54:
                    // Another scene that opens on the right with RS before switching to LS.
                    res = new String[] {"RS", "R~16~Why don't you turn back now.",
                                        "LS", "L~3~Stop telling me to go back already! Alex",
                                        "R~16~Waah! You recognize me!",
                                        "L~3~Of course I am! Now stand back already!",
                                        "R~16~No you go back!",
                                        "L~3~Arrgh this area is so annoying!",
                                        "E" };
                    break;
                case 55:
                    // Stage 55 has both a hint and this opening scene, and no closing scene.
                    res = new String[] {"LS", "L~0~This is the temple. This is Guinark hideout.",
                                        "L~1~There will be lots of strong monster here.",
                                        "L~1~You should do well to be prepared.",
                                        "L~1~If you found it too hard to go on, finding healing monster would be a great choice.",
                                        "E" };
                    break;
                case 60:
                    res = new String[] {"LS", "L~3~Anara!",
                                        "RS", "R~16~Vala! What did you do to my cute little brother!",
                                        "L~3~Well it is his own fault for keep on standing in my way!",
                                        "R~16~Urrgh! That is why you are so irritating!",
                                        "R~16~Prepare yourself!",
                                        "E"
                                        };
                    break;
                case 67:
                    // At five entries, one of the shortest scripts: RS, one R line, LS, one L
                    // line, E.
                    res = new String[] {"RS", "R~16~Vala! I will not let you pass!",
                                        "LS", "L~3~Anara! I will pass through you!",
                                        "E" };
                    break;
            }

            // Every path returns a newly allocated array, including the zero-length default, so
            // changes a caller makes to it do not carry into the next call.
            return res;
        }
        /// <summary>
        /// Builds the closing dialogue for exactly the 15 stages that HasEndStoryLines lists, in
        /// the same token format as GetStoryLines. These scripts add one token that no opening
        /// scene uses, RR, which stands alone between lines. It appears in the closing scenes of
        /// stages 10, 21, 28, 41, 47, 54, 60 and 67.
        /// </summary>
        public static String[] GetEndStoryLines(int stageNum)
        {
            // Stages without a closing scene, such as 16 or 22, fall through to this empty array.
            String[] res = new String[0];
            switch (stageNum)
            {
                case 1:
                    res = new String[] { "LS", "L~5~Good. Looks like you might not need my help after all.",
                                         "L~2~But there are still more towers.",
                                         "L~8~So, let's get to the next one.",
                                         "E" };
                    break;
                case 2:
                    // username is read when the array is built, as in the opening scenes.
                    res = new String[] { "LS", "L~8~Great job! " + PlayerData.username + ".",
                                         "L~0~But, this is strange.",
                                         "L~0~This is too quiet.",
                                         "L~0~Why is nobody here.",
                                         "L~8~No matter. Let's get to the next one for now.",
                                         "E"};
                    break;
                case 3:
                    res = new String[] {
                                        "LS", "L~0~This is really strange.",
                                        "L~0~The towers gather souls to be shared among them.",
                                        "L~0~Therefore the tower is supposed to be important for them.",
                                        "L~0~But why is nobody actually protecting them?",
                                        "L~6~What are they actually planning now?",
                                        "E" };
                    break;
                case 4:
                    res = new String[] { "LS", "L~0~Again nobody shows up.",
                                         "L~1~I got a really bad feeling about this.",
                                         "L~3~Quick, let's get to the next one.",
                                         "E"};
                    break;
                case 5:
                    res = new String[] {"LS", "L~8~Good job!",
                                        "RS", "R~15~Thank you! I owe you for saving my life.",
                                        "R~15~Some people show up in the forest and try to capture all of us.",
                                        "L~7~Urgh, it must be them. Now get to safety.",
                                        "R~15~Please my friends, please help them too.",
                                        "L~2~Don't worry. we will take care of them.",
                                        "R~15~Oh thank you and please be careful!.",
                                        "E" };
                    break;
                case 9:
                    res = new String[] {"RS", "R~15~Oh Thank you so much!",
                                        "R~15~But it is not over yet! He is bringing more to after me!",
                                        "R~15~Eeekk. Please help me!",
                                        "LS", "L~2~Not to worry we will stop them!",
                                        "E" };
                    break;
                case 10:
                    // At 21 entries this is the longest closing scene; it ends with RR, one L line
                    // and E.
                    res = new String[] {"LS", "L~4~What how come we can not hurt him!",
                                        "RS", "R~16~Ha ha ha ha ha!",
                                        "L~15~This feeling! They must be using spirit's protection!",
                                        "R~16~Hah hah Ha Ha Ha!", "LS",
                                        "R~16~They are much more than just pawns Vala!",
                                        "R~16~Look they even able to grant me invicibility.",
                                        "R~16~Isn't it wonderful!",
                                        "R~16~That's why you should not have betrayed us!",
                                        "R~16~If we follow Guinark, we will get more powerful",
                                        "R~16~And nobody will be able to stop us!",
                                        "R~16~Hah Hah Hah HaH HAH!",
                                        "R~16~Well I am in quite a good mood.",
                                        "R~16~So I will give you some time to think Vala.",
                                        "R~16~Come back to us or we will destroy you!",
                                        "R~16~HAH HA HA HA HA!", "RR",
                                        "L~6~Pavel. You have also been consumed by your greed!",
                                        "E" };
                    break;
                case 15:
                    // Stage 15's closing scene uses RS twice and no RR.
                    res = new String[] {"RS", "R~16~Urgh! You just wait! I'll get my revenge!",
                                        "LS", "L~17~Pavel! Stop!",
                                        "R~15~Thank you!",
                                        "R~15~You have saved me!",
                                        "L~17~Pavel!", "RS",
                                        "L~0~Curses! He has gone now.",
                                        "L~10~...",
                                        "L~5~Anyhow, good job!",
                                        "L~0~Pavel is one of the higher ranked among them.",
                                        "L~0~The fact that you can defeat him means that you have grown stronger.",
                                        "L~2~You might really be able to stop them.",
                                        "L~0~Now let's go to the next area.",
                                        "L~8~ ",
                                        "E" };
                    break;
                case 21:
                    // RR appears after the last R line and before the final L line.
                    res = new String[] {"LS", "L~4~What! What did you do Nikolai!",
                                        "RS", "R~16~Hmph, you fell on my trap Vala!",
                                        "R~16~I have rigged my monster with the fairy powers!",
                                        "R~16~The power will make this area getting wilder when the monster is defeated.",
                                        "R~16~With this, there is no way you can leave this area.",
                                        "R~16~It is such a pity, if only you never leave us.",
                                        "RR",
                                        "L~3~Wait Nikolai!",
                                        "E" };
                    break;
                case 28:
                    // Here RR sits inside the right-side run and is followed by LS and two L
                    // lines.
                    res = new String[] {"RS", "R~16~Urgh! Not bad.",
                                        "R~16~I guess this is fate.", "RR",
                                        "LS",
                                        "L~17~Nikolai! Stop!",
                                        "L~6~Why even you.", "E"};
                    break;
                case 41:
                    res = new String[] {"RS",
                                        "R~16~Wait.. Did I just lose!",
                                        "R~16~IMPOSSIBLE! Damn it! Scram", "RR",
                                        "LS",
                                        "L~0~And there he goes as always, what a coward.",
                                        "E" };
                    break;
                case 47:
                    res = new String[] {"RS",
                                        "R~16~What! Damn, I will be back later you know.", "RR",
                                        "LS",
                                        "L~3~Wait a minute!",
                                        "L~1~Quick let's after him.",
                                        "E" };
                    break;
                case 54:
                    res = new String[] {"RS",
                                        "R~16~Arrgh! Damn, it really hurts Vala.",
                                        "R~16~This is no way to treat old friend.",
                                        "LS", "L~3~That is why I told you to stand back!",
                                        "R~16~You will regret this! I will tell my sister you know!", "RR",
                                        "L~10~Argh, this is why I don't want to do this!",
                                        "L~1~I think I can guess who will hold the next area.",
                                        "L~1~Prepare yourself for the next stages.",
                                        "E" };
                    break;
                case 60:
                    res = new String[] {"RS", "R~16~Ahhh! Damn you, wait I will bring you my bigger monster!",
                                        "RR",
                                        "LS", "L~3~Are you running away Ana!",
                                        "RS", "R~16~This is called strategic retreat you fool!", "RR",
                                        "L~17~What! Just you wait!",
                                        "E" 
                                        };
                    break;
                case 67:
                    res = new String[] {"RS",
                                        "LS", "L~2~This is over Ana!",
                                        "R~16~Ha ha ha! Seems like you found a good man for you huh!",
                                        "L~2~Let's stop all of this. You also sense it that Guinark has lost its mind right.",
                                        "R~16~...",
                                        "R~16~Vala, since you left, you don't know how much things has changed to us.",
                                        "R~16~We will meet again later Vala.",
                                        "RR",
                                        "L~3~Ana!",
                                        "L~1~Let's proceed " + PlayerData.username + "!",
                                        "E" };
                    break;
            }
            return res;
        }
    }
}
