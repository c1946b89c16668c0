/*
 * Builds a fixed table of VOController.sVOInfo values and exposes each one as a public static
 * readonly field, so any code can pass VOData.SOME_NAME wherever an sVOInfo is expected without
 * creating or finding a VOData instance. Every entry is made from the same four-argument
 * constructor: a Folder/Name string, a second string that is string.Empty in every entry, and two
 * booleans. The booleans take only three combinations in this table. Most entries use false/true.
 * Reaction, order-completed and a few menu, hint and instruction lines use true/false. Only
 * NULL_VO and MENU03_VO use false/false, and no entry sets both to true.
 */
using UnityEngine;

/// <summary>
/// UnityEngine is imported only for the MonoBehaviour base. The class declares no instance members,
/// so attaching it to a GameObject adds nothing these fields depend on, and callers reach them
/// through the type name. C# allows const only for primitive, string and null values, so sVOInfo
/// entries have to be static readonly. Each field is set once by its initializer before any field
/// here is first read, and it can't be reassigned afterwards.
/// </summary>
public class VOData : MonoBehaviour
{
    /// <summary>
    /// This is the only entry whose first string is string.Empty, and it is one of only two entries
    /// (the other is MENU03_VO) with both flags false. It gives code one shared value for that
    /// all-empty, all-false combination, so callers can read this field instead of repeating the
    /// constructor call.
    /// </summary>
    public static readonly VOController.sVOInfo NULL_VO													= new VOController.sVOInfo(string.Empty, string.Empty, false, false);

    /// <summary>
    /// Every entry below passes a first string of the form Folder/Name with exactly one slash. That
    /// string reaches the constructor verbatim, including its case and spelling, and nothing in
    /// this class checks it against anything. Changing an entry's path therefore means editing the
    /// literal itself. Entries from here to the end of the table are grouped by the text before the
    /// slash, apart from a few Miscellaneous lines noted further down.
    /// </summary>
    public static readonly VOController.sVOInfo INSTRUCTION_CONFIRM_ARROW_VO							= new VOController.sVOInfo("AnySceneWithANextArrow/SBAKERY_Instruction_confirm_arrow", string.Empty, false, true);
    public static readonly VOController.sVOInfo INSTRUCTION_BLENDER1_VO									= new VOController.sVOInfo("Blender/SBAKERY_Instruction_Blender1", string.Empty, false, true);
    /// <summary>
    /// Every CakePops entry, from this line through CAKEPOPS_INTRO_VO, uses false for the third
    /// argument and true for the fourth. This is the same pair used by most instruction lines in
    /// the table. A new CakePops line that needs a different pair must set it on that entry alone,
    /// because nothing here shares flags between entries.
    /// </summary>
    public static readonly VOController.sVOInfo CAKEPOPS_INSTRUCTION_01_VO								= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Instruction_01", string.Empty, false, true);
    public static readonly VOController.sVOInfo CAKEPOPS_INSTRUCTION_02_VO								= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Instruction_02", string.Empty, false, true);
    public static readonly VOController.sVOInfo CAKEPOPS_INSTRUCTION_03_VO								= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Instruction_03", string.Empty, false, true);
    public static readonly VOController.sVOInfo CAKEPOPS_INSTRUCTION_04_VO								= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Instruction_04", string.Empty, false, true);
    /// <summary>
    /// A dot can't appear in a C# identifier, so the path's step label becomes an underscore in the
    /// field name. For example, the path suffix Instruction_05.1 becomes
    /// CAKEPOPS_INSTRUCTION_05_1_VO, and 05.2 on the next line becomes
    /// CAKEPOPS_INSTRUCTION_05_2_VO. The path keeps the dot, so search by the literal with the dot
    /// when matching a field to its path.
    /// </summary>
    public static readonly VOController.sVOInfo CAKEPOPS_INSTRUCTION_05_1_VO							= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Instruction_05.1", string.Empty, false, true);
    public static readonly VOController.sVOInfo CAKEPOPS_INSTRUCTION_05_2_VO							= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Instruction_05.2", string.Empty, false, true);
    public static readonly VOController.sVOInfo CAKEPOPS_INSTRUCTION_06_VO								= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Instruction_06", string.Empty, false, true);
    /// <summary>
    /// Declaration order has no meaning for callers, because no initializer in this class refers to
    /// another field. 07_PART2 sitting above 07, or an intro appearing after its numbered steps,
    /// changes nothing, and entries can be regrouped or reordered freely.
    /// </summary>
    public static readonly VOController.sVOInfo CAKEPOPS_INSTRUCTION_07_PART2_VO						= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Instruction_07_part2", string.Empty, false, true);
    public static readonly VOController.sVOInfo CAKEPOPS_INSTRUCTION_07_VO								= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Instruction_07", string.Empty, false, true);
    public static readonly VOController.sVOInfo CAKEPOPS_INSTRUCTION_08_VO								= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Instruction_08", string.Empty, false, true);
    public static readonly VOController.sVOInfo CAKEPOPS_INSTRUCTION_09_VO								= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Instruction_09", string.Empty, false, true);
    public static readonly VOController.sVOInfo CAKEPOPS_INSTRUCTION_10_VO								= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Instruction_10", string.Empty, false, true);
    public static readonly VOController.sVOInfo CAKEPOPS_INSTRUCTION_11_VO								= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Instruction_11", string.Empty, false, true);
    public static readonly VOController.sVOInfo CAKEPOPS_INSTRUCTION_12_VO								= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Instruction_12", string.Empty, false, true);
    public static readonly VOController.sVOInfo CAKEPOPS_INSTRUCTION_13_VO								= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Instruction_13", string.Empty, false, true);
    public static readonly VOController.sVOInfo CAKEPOPS_INSTRUCTION_14_VO								= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Instruction_14", string.Empty, false, true);
    public static readonly VOController.sVOInfo CAKEPOPS_INSTRUCTION_15_VO								= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Instruction_15", string.Empty, false, true);
    public static readonly VOController.sVOInfo CAKEPOPS_INSTRUCTION_16_VO								= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Instruction_16", string.Empty, false, true);
    public static readonly VOController.sVOInfo CAKEPOPS_INSTRUCTION_17_VO								= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Instruction_17", string.Empty, false, true);
    /// <summary>
    /// Like every other CakePops line, the intro entry uses false/true. It is an ordinary field
    /// with no special position or role in this class.
    /// </summary>
    public static readonly VOController.sVOInfo CAKEPOPS_INTRO_VO										= new VOController.sVOInfo("CakePops/SBAKERY_CakePops_Intro", string.Empty, false, true);
    /// <summary>
    /// A field name doesn't always reveal its folder. DECORATIONS1 and DECORATIONS2 point into
    /// EdibleDecorations, while INSTRUCTION_DECORATIONS3_VO and INSTRUCTION_DECORATIONS4_VO near
    /// the end of the class point into Miscellaneous. Read the string, not the identifier, to find
    /// an entry's folder.
    /// </summary>
    public static readonly VOController.sVOInfo INSTRUCTION_DECORATIONS1_VO								= new VOController.sVOInfo("EdibleDecorations/SBAKERY_Instruction_Decorations1", string.Empty, false, true);
    public static readonly VOController.sVOInfo INSTRUCTION_DECORATIONS2_VO								= new VOController.sVOInfo("EdibleDecorations/SBAKERY_Instruction_Decorations2", string.Empty, false, true);
    /// <summary>
    /// Both FoodColoring entries pass true for the third argument and false for the fourth. That is
    /// the reverse of the Decorations and Freezer entries on either side, so copying flags from a
    /// neighbouring line here would change the pair. The identifiers keep the FOORCOLORING spelling
    /// that appears in their paths.
    /// </summary>
    public static readonly VOController.sVOInfo INSTRUCTION_FOORCOLORING01_VO							= new VOController.sVOInfo("FoodColoring/SBAKERY_Instruction_FoorColoring01", string.Empty, true, false);
    public static readonly VOController.sVOInfo INSTRUCTION_FOORCOLORING02_VO							= new VOController.sVOInfo("FoodColoring/SBAKERY_Instruction_FoorColoring02", string.Empty, true, false);
    /// <summary>
    /// The two Freezer entries use the common false/true pair. The field names follow the path's
    /// trailing digit directly: Freezer1 becomes INSTRUCTION_FREEZER1_VO.
    /// </summary>
    public static readonly VOController.sVOInfo INSTRUCTION_FREEZER1_VO									= new VOController.sVOInfo("Freezer/SBAKERY_Instruction_Freezer1", string.Empty, false, true);
    public static readonly VOController.sVOInfo INSTRUCTION_FREEZER2_VO									= new VOController.sVOInfo("Freezer/SBAKERY_Instruction_Freezer2", string.Empty, false, true);
    /// <summary>
    /// FruitPops field names follow the path's step label and suffix one for one. For example,
    /// Step03_tip becomes FRUITPOPS_INSTRUCTION_STEP03_TIP_VO, and Step11_part2_ATL becomes
    /// FRUITPOPS_INSTRUCTION_STEP11_PART2_ATL_VO. Upper-casing the path suffix is enough to predict
    /// the identifier in this group.
    /// </summary>
    public static readonly VOController.sVOInfo FRUITPOPS_INSTRUCTION_STEP01_VO							= new VOController.sVOInfo("FruitPops/SBAKERY_FruitPops_Instruction_Step01", string.Empty, false, true);
    public static readonly VOController.sVOInfo FRUITPOPS_INSTRUCTION_STEP02_VO							= new VOController.sVOInfo("FruitPops/SBAKERY_FruitPops_Instruction_Step02", string.Empty, false, true);
    public static readonly VOController.sVOInfo FRUITPOPS_INSTRUCTION_STEP03_TIP_VO						= new VOController.sVOInfo("FruitPops/SBAKERY_FruitPops_Instruction_Step03_tip", string.Empty, false, true);
    public static readonly VOController.sVOInfo FRUITPOPS_INSTRUCTION_STEP03_VO							= new VOController.sVOInfo("FruitPops/SBAKERY_FruitPops_Instruction_Step03", string.Empty, false, true);
    /// <summary>
    /// STEP05 is the only FruitPops entry with true/false; every other FruitPops line uses
    /// false/true. Check which pair a new step needs rather than copying the line above or below
    /// it.
    /// </summary>
    public static readonly VOController.sVOInfo FRUITPOPS_INSTRUCTION_STEP05_VO							= new VOController.sVOInfo("FruitPops/SBAKERY_FruitPops_Instruction_Step05", string.Empty, true, false);
    public static readonly VOController.sVOInfo FRUITPOPS_INSTRUCTION_STEP06_VO							= new VOController.sVOInfo("FruitPops/SBAKERY_FruitPops_Instruction_Step06", string.Empty, false, true);
    public static readonly VOController.sVOInfo FRUITPOPS_INSTRUCTION_STEP08_VO							= new VOController.sVOInfo("FruitPops/SBAKERY_FruitPops_Instruction_Step08", string.Empty, false, true);
    public static readonly VOController.sVOInfo FRUITPOPS_INSTRUCTION_STEP09_VO							= new VOController.sVOInfo("FruitPops/SBAKERY_FruitPops_Instruction_Step09", string.Empty, false, true);
    /// <summary>
    /// The part2_ATL suffix stays in both the path and the field name. This keeps the entry
    /// distinct from any plain Step11 value a caller might look for.
    /// </summary>
    public static readonly VOController.sVOInfo FRUITPOPS_INSTRUCTION_STEP11_PART2_ATL_VO				= new VOController.sVOInfo("FruitPops/SBAKERY_FruitPops_Instruction_Step11_part2_ATL", string.Empty, false, true);
    public static readonly VOController.sVOInfo FRUITPOPS_INSTRUCTION_STEP13_VO							= new VOController.sVOInfo("FruitPops/SBAKERY_FruitPops_Instruction_Step13", string.Empty, false, true);
    public static readonly VOController.sVOInfo FRUITPOPS_INSTRUCTION_STEP14_VO							= new VOController.sVOInfo("FruitPops/SBAKERY_FruitPops_Instruction_Step14", string.Empty, false, true);
    public static readonly VOController.sVOInfo FRUITPOPS_INTRO_VO										= new VOController.sVOInfo("FruitPops/SBAKERY_FruitPops_Intro", string.Empty, false, true);
    /// <summary>
    /// Smoothie entries live in the FruitSmoothie folder, but their field names start with
    /// SMOOTHIE_, and the name part of each path starts with SBAKERY_Smoothie rather than the
    /// folder name. A path therefore can't be rebuilt by joining the folder to the field name.
    /// Every entry in this group uses false/true.
    /// </summary>
    public static readonly VOController.sVOInfo SMOOTHIE_INSTRUCTION_STEP01_PART1_VO						= new VOController.sVOInfo("FruitSmoothie/SBAKERY_Smoothie_Instruction_Step01_part1", string.Empty, false, true);
    /// <summary>
    /// Step01 is split into part1, part2 and part3. Each part is its own field with its own path,
    /// so a caller wanting all three has to pass each one.
    /// </summary>
    public static readonly VOController.sVOInfo SMOOTHIE_INSTRUCTION_STEP01_PART2_VO						= new VOController.sVOInfo("FruitSmoothie/SBAKERY_Smoothie_Instruction_Step01_part2", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMOOTHIE_INSTRUCTION_STEP01_PART3_VO						= new VOController.sVOInfo("FruitSmoothie/SBAKERY_Smoothie_Instruction_Step01_part3", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMOOTHIE_INSTRUCTION_STEP02_VO							= new VOController.sVOInfo("FruitSmoothie/SBAKERY_Smoothie_Instruction_Step02", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMOOTHIE_INSTRUCTION_STEP03_VO							= new VOController.sVOInfo("FruitSmoothie/SBAKERY_Smoothie_Instruction_Step03", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMOOTHIE_INSTRUCTION_STEP04_VO							= new VOController.sVOInfo("FruitSmoothie/SBAKERY_Smoothie_Instruction_Step04", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMOOTHIE_INSTRUCTION_STEP05_VO							= new VOController.sVOInfo("FruitSmoothie/SBAKERY_Smoothie_Instruction_Step05", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMOOTHIE_INSTRUCTION_STEP06_VO							= new VOController.sVOInfo("FruitSmoothie/SBAKERY_Smoothie_Instruction_Step06", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMOOTHIE_INSTRUCTION_STEP07_VO							= new VOController.sVOInfo("FruitSmoothie/SBAKERY_Smoothie_Instruction_Step07", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMOOTHIE_INSTRUCTION_STEP09_VO							= new VOController.sVOInfo("FruitSmoothie/SBAKERY_Smoothie_Instruction_Step09", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMOOTHIE_INSTRUCTION_STEP11_VO							= new VOController.sVOInfo("FruitSmoothie/SBAKERY_Smoothie_Instruction_Step11", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMOOTHIE_INSTRUCTION_STEP13_VO							= new VOController.sVOInfo("FruitSmoothie/SBAKERY_Smoothie_Instruction_Step113", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMOOTHIE_INTRO_VO										= new VOController.sVOInfo("FruitSmoothie/SBAKERY_Smoothie_Intro", string.Empty, false, true);
    /// <summary>
    /// The General folder mixes flag pairs. DRINKINGINSTRUCTION and the instruction lines after
    /// EATINGINSTRUCTION use false/true. EATINGINSTRUCTION and every REACT_REACTION entry use
    /// true/false. The TIP_ entries at the end of the group go back to false/true.
    /// </summary>
    public static readonly VOController.sVOInfo INSTRUCTION_DRINKINGINSTRUCTION_VO						= new VOController.sVOInfo("General/SBAKERY_Instruction_DrinkingInstruction", string.Empty, false, true);
    /// <summary>
    /// EATINGINSTRUCTION is the only General instruction entry with true/false. It matches the
    /// reaction lines rather than the DRINKINGINSTRUCTION line above it.
    /// </summary>
    public static readonly VOController.sVOInfo INSTRUCTION_EATINGINSTRUCTION_VO						= new VOController.sVOInfo("General/SBAKERY_Instruction_EatingInstruction", string.Empty, true, false);
    /// <summary>
    /// The path for INSTRUCTION_FINISHED_VO spells instruction in lower case, while its neighbours
    /// use Instruction. The constructor receives the literal as written, so keep that case when
    /// editing it.
    /// </summary>
    public static readonly VOController.sVOInfo INSTRUCTION_FINISHED_VO									= new VOController.sVOInfo("General/SBAKERY_instruction_finished", string.Empty, false, true);
    public static readonly VOController.sVOInfo INSTRUCTION_MIXDONE01_VO								= new VOController.sVOInfo("General/SBAKERY_Instruction_MixDone01", string.Empty, false, true);
    public static readonly VOController.sVOInfo INSTRUCTION_PRE_EATING_VO								= new VOController.sVOInfo("General/SBAKERY_Instruction_pre_eating", string.Empty, false, true);
    /// <summary>
    /// The recipe paths don't follow one pattern. RECIPE01 and RECIPE02 use
    /// SBAKERY_Instruction_Recipe, while RECIPE03 to RECIPE06 use SBAKERY_Instructions_Recpie. A
    /// new recipe entry can't have its path derived from its number. Copy the literal from the
    /// target entry.
    /// </summary>
    public static readonly VOController.sVOInfo INSTRUCTION_RECIPE01_VO									= new VOController.sVOInfo("General/SBAKERY_Instruction_Recipe01", string.Empty, false, true);
    public static readonly VOController.sVOInfo INSTRUCTION_RECIPE02_VO									= new VOController.sVOInfo("General/SBAKERY_Instruction_Recipe02", string.Empty, false, true);
    /// <summary>
    /// From here to RECIPE06, the field names say RECIPE while the paths say Recpie. Match on the
    /// field name when finding callers and on the literal when finding the path.
    /// </summary>
    public static readonly VOController.sVOInfo INSTRUCTION_RECIPE03_VO									= new VOController.sVOInfo("General/SBAKERY_Instructions_Recpie03", string.Empty, false, true);
    public static readonly VOController.sVOInfo INSTRUCTION_RECIPE04_VO									= new VOController.sVOInfo("General/SBAKERY_Instructions_Recpie04", string.Empty, false, true);
    public static readonly VOController.sVOInfo INSTRUCTION_RECIPE05_VO									= new VOController.sVOInfo("General/SBAKERY_Instructions_Recpie05", string.Empty, false, true);
    public static readonly VOController.sVOInfo INSTRUCTION_RECIPE06_VO									= new VOController.sVOInfo("General/SBAKERY_Instructions_Recpie06", string.Empty, false, true);
    /// <summary>
    /// Each REACT_REACTION field's two-digit suffix matches the Reaction suffix in its path. For
    /// example, REACT_REACTION10_VO is built from General/SBAKERY_React_Reaction10. Every reaction
    /// entry shares the true/false pair with the order-completed lines further down.
    /// </summary>
    public static readonly VOController.sVOInfo REACT_REACTION01_VO										= new VOController.sVOInfo("General/SBAKERY_React_Reaction01", string.Empty, true, false);
    public static readonly VOController.sVOInfo REACT_REACTION02_VO										= new VOController.sVOInfo("General/SBAKERY_React_Reaction02", string.Empty, true, false);
    public static readonly VOController.sVOInfo REACT_REACTION03_VO										= new VOController.sVOInfo("General/SBAKERY_React_Reaction03", string.Empty, true, false);
    public static readonly VOController.sVOInfo REACT_REACTION04_VO										= new VOController.sVOInfo("General/SBAKERY_React_Reaction04", string.Empty, true, false);
    public static readonly VOController.sVOInfo REACT_REACTION05_VO										= new VOController.sVOInfo("General/SBAKERY_React_Reaction05", string.Empty, true, false);
    public static readonly VOController.sVOInfo REACT_REACTION06_VO										= new VOController.sVOInfo("General/SBAKERY_React_Reaction06", string.Empty, true, false);
    public static readonly VOController.sVOInfo REACT_REACTION07_VO										= new VOController.sVOInfo("General/SBAKERY_React_Reaction07", string.Empty, true, false);
    public static readonly VOController.sVOInfo REACT_REACTION08_VO										= new VOController.sVOInfo("General/SBAKERY_React_Reaction08", string.Empty, true, false);
    public static readonly VOController.sVOInfo REACT_REACTION10_VO										= new VOController.sVOInfo("General/SBAKERY_React_Reaction10", string.Empty, true, false);
    public static readonly VOController.sVOInfo REACT_REACTION11_VO										= new VOController.sVOInfo("General/SBAKERY_React_Reaction11", string.Empty, true, false);
    public static readonly VOController.sVOInfo REACT_REACTION12_VO										= new VOController.sVOInfo("General/SBAKERY_React_Reaction12", string.Empty, true, false);
    public static readonly VOController.sVOInfo REACT_REACTION13_VO										= new VOController.sVOInfo("General/SBAKERY_React_Reaction13", string.Empty, true, false);
    public static readonly VOController.sVOInfo REACT_REACTION14_VO										= new VOController.sVOInfo("General/SBAKERY_React_Reaction14", string.Empty, true, false);
    /// <summary>
    /// The four TIP_ entries close the General folder with false/true. Their field names drop the
    /// SBAKERY_ and Tip_ wording of the path except for the subject, so
    /// General/SBAKERY_Tip_WashHands becomes TIP_WASHHANDS_VO.
    /// </summary>
    public static readonly VOController.sVOInfo TIP_ICINGSPREAD_VO										= new VOController.sVOInfo("General/SBAKERY_Tip_IcingSpread", string.Empty, false, true);
    public static readonly VOController.sVOInfo TIP_KNIFE_VO											= new VOController.sVOInfo("General/SBAKERY_Tip_Knife", string.Empty, false, true);
    public static readonly VOController.sVOInfo TIP_PERMISSION_VO										= new VOController.sVOInfo("General/SBAKERY_Tip_Permission", string.Empty, false, true);
    public static readonly VOController.sVOInfo TIP_WASHHANDS_VO										= new VOController.sVOInfo("General/SBAKERY_Tip_WashHands", string.Empty, false, true);
    /// <summary>
    /// HouseCake fields follow a different naming pattern from most of the table. They have no _VO
    /// suffix, and they keep the SBAKERY_ prefix from the path in the identifier. Code or searches
    /// that assume every field ends in _VO will miss them. Every HouseCake entry uses false/true.
    /// </summary>
    public static readonly VOController.sVOInfo SBAKERY_HOUSECAKE_INSTRUCTION_STEP00					= new VOController.sVOInfo("HouseCake/SBAKERY_HouseCake_Instruction_Step00", string.Empty, false, true);
    public static readonly VOController.sVOInfo SBAKERY_HOUSECAKE_INSTRUCTION_STEP01					= new VOController.sVOInfo("HouseCake/SBAKERY_HouseCake_Instruction_Step01", string.Empty, false, true);
    public static readonly VOController.sVOInfo SBAKERY_HOUSECAKE_INSTRUCTION_STEP03					= new VOController.sVOInfo("HouseCake/SBAKERY_HouseCake_Instruction_Step03", string.Empty, false, true);
    public static readonly VOController.sVOInfo SBAKERY_HOUSECAKE_INSTRUCTION_STEP04					= new VOController.sVOInfo("HouseCake/SBAKERY_HouseCake_Instruction_Step04", string.Empty, false, true);
    public static readonly VOController.sVOInfo SBAKERY_HOUSECAKE_INSTRUCTION_STEP05					= new VOController.sVOInfo("HouseCake/SBAKERY_HouseCake_Instruction_Step05", string.Empty, false, true);
    public static readonly VOController.sVOInfo SBAKERY_HOUSECAKE_INSTRUCTION_STEP06					= new VOController.sVOInfo("HouseCake/SBAKERY_HouseCake_Instruction_Step06", string.Empty, false, true);
    public static readonly VOController.sVOInfo SBAKERY_HOUSECAKE_INSTRUCTION_STEP07					= new VOController.sVOInfo("HouseCake/SBAKERY_HouseCake_Instruction_Step07", string.Empty, false, true);
    public static readonly VOController.sVOInfo SBAKERY_HOUSECAKE_INSTRUCTION_STEP09					= new VOController.sVOInfo("HouseCake/SBAKERY_HouseCake_Instruction_Step09", string.Empty, false, true);
    public static readonly VOController.sVOInfo SBAKERY_HOUSECAKE_INSTRUCTION_STEP10					= new VOController.sVOInfo("HouseCake/SBAKERY_HouseCake_Instruction_Step10", string.Empty, false, true);
    public static readonly VOController.sVOInfo SBAKERY_HOUSECAKE_INSTRUCTION_STEP11					= new VOController.sVOInfo("HouseCake/SBAKERY_HouseCake_Instruction_Step11", string.Empty, false, true);
    public static readonly VOController.sVOInfo SBAKERY_HOUSECAKE_INSTRUCTION_STEP13					= new VOController.sVOInfo("HouseCake/SBAKERY_HouseCake_Instruction_Step13", string.Empty, false, true);
    public static readonly VOController.sVOInfo SBAKERY_HOUSECAKE_INSTRUCTION_STEP14					= new VOController.sVOInfo("HouseCake/SBAKERY_HouseCake_Instruction_Step14", string.Empty, false, true);
    public static readonly VOController.sVOInfo SBAKERY_HOUSECAKE_INSTRUCTION_STEP16					= new VOController.sVOInfo("HouseCake/SBAKERY_HouseCake_Instruction_Step16", string.Empty, false, true);
    public static readonly VOController.sVOInfo SBAKERY_HOUSECAKE_INSTRUCTION_STEP17					= new VOController.sVOInfo("HouseCake/SBAKERY_HouseCake_Instruction_Step17", string.Empty, false, true);
    public static readonly VOController.sVOInfo SBAKERY_HOUSECAKE_INSTRUCTION_STEP18					= new VOController.sVOInfo("HouseCake/SBAKERY_HouseCake_Instruction_Step18", string.Empty, false, true);
    public static readonly VOController.sVOInfo SBAKERY_HOUSECAKE_INSTRUCTION_STEP19					= new VOController.sVOInfo("HouseCake/SBAKERY_HouseCake_Instruction_Step1", string.Empty, false, true);
    /// <summary>
    /// The ImprovedAppliances entries are named with a PROMO_ prefix taken from the path's Promo_
    /// part, not from the folder name. Each one uses false/true. For example,
    /// ImprovedAppliances/SBAKERY_Promo_Oven01 becomes PROMO_OVEN01_VO.
    /// </summary>
    public static readonly VOController.sVOInfo PROMO_FINEKNIFE01_VO									= new VOController.sVOInfo("ImprovedAppliances/SBAKERY_Promo_FineKnife01", string.Empty, false, true);
    public static readonly VOController.sVOInfo PROMO_ICINGPRESS01_VO									= new VOController.sVOInfo("ImprovedAppliances/SBAKERY_Promo_IcingPress01", string.Empty, false, true);
    public static readonly VOController.sVOInfo PROMO_MIXER01_VO										= new VOController.sVOInfo("ImprovedAppliances/SBAKERY_Promo_Mixer01", string.Empty, false, true);
    public static readonly VOController.sVOInfo PROMO_MIXER02_VO										= new VOController.sVOInfo("ImprovedAppliances/SBAKERY_Promo_Mixer02", string.Empty, false, true);
    public static readonly VOController.sVOInfo PROMO_OVEN01_VO											= new VOController.sVOInfo("ImprovedAppliances/SBAKERY_Promo_Oven01", string.Empty, false, true);
    /// <summary>
    /// Each Ingredients field is the path's last word in upper case, wrapped in INGREDIENTS_ and
    /// _VO. For example, Ingredients/SBAKERY_Ingredients_PeanutButter becomes
    /// INGREDIENTS_PEANUTBUTTER_VO. Every entry in this group uses false/true, so a new ingredient
    /// can copy any neighbour's flags.
    /// </summary>
    public static readonly VOController.sVOInfo INGREDIENTS_AVOCADO_VO									= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_Avocado", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_BABYSPINACH_VO								= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_BabySpinach", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_BANANAS_VO									= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_Bananas", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_BLACKBERRIES_VO								= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_Blackberries", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_BLUEBERRIES_VO								= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_Blueberries", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_CANTALOUPE_VO								= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_Cantaloupe", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_CARROT_VO									= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_Carrot", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_CHERRIES_VO									= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_Cherries", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_CHIASEEDS_VO								= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_ChiaSeeds", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_DARKCHOCO_VO								= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_DarkChoco", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_FLAXSEEDS_VO								= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_FlaxSeeds", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_GINGER_VO									= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_Ginger", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_HAZELNUTS_VO								= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_Hazelnuts", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_HONEY_VO									= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_Honey", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_KALE_VO										= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_Kale", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_MANGO_VO									= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_Mango", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_MILKCHOCO_VO								= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_MilkChoco", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_PEACH_VO									= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_Peach", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_PEANUTBUTTER_VO								= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_PeanutButter", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_PINEAPPLE_VO								= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_Pineapple", string.Empty, false, true);
    /// <summary>
    /// The identifier keeps the Rapsberries spelling of its path, so the upper-casing rule above
    /// still holds for this entry.
    /// </summary>
    public static readonly VOController.sVOInfo INGREDIENTS_RAPSBERRIES_VO								= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_Rapsberries", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_STRAWBERRIES_VO								= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_Strawberries", string.Empty, false, true);
    public static readonly VOController.sVOInfo INGREDIENTS_WHITECHOCO_VO								= new VOController.sVOInfo("Ingredients/SBAKERY_Ingredients_WhiteChoco", string.Empty, false, true);
    /// <summary>
    /// The two Oven entries, like Freezer and Stirring, pair a trailing digit in the path with the
    /// same digit in the field name. Both use false/true.
    /// </summary>
    public static readonly VOController.sVOInfo INSTRUCTION_OVEN1_VO									= new VOController.sVOInfo("Oven/SBAKERY_Instruction_Oven1", string.Empty, false, true);
    public static readonly VOController.sVOInfo INSTRUCTION_OVEN2_VO									= new VOController.sVOInfo("Oven/SBAKERY_Instruction_Oven2", string.Empty, false, true);
    /// <summary>
    /// SmurfetteCake entries, like HouseCake ones, have no _VO suffix. Unlike HouseCake, they don't
    /// repeat SBAKERY_ in the field name: SmurfetteCake/SBAKERY_SmurfetteCake_Instruction_Step00
    /// becomes SMURFETTECAKE_INSTRUCTION_STEP00. Every entry in this group uses false/true.
    /// </summary>
    public static readonly VOController.sVOInfo SMURFETTECAKE_INSTRUCTION_STEP00						= new VOController.sVOInfo("SmurfetteCake/SBAKERY_SmurfetteCake_Instruction_Step00", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMURFETTECAKE_INSTRUCTION_STEP01						= new VOController.sVOInfo("SmurfetteCake/SBAKERY_SmurfetteCake_Instruction_Step01", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMURFETTECAKE_INSTRUCTION_STEP03						= new VOController.sVOInfo("SmurfetteCake/SBAKERY_SmurfetteCake_Instruction_Step03", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMURFETTECAKE_INSTRUCTION_STEP05						= new VOController.sVOInfo("SmurfetteCake/SBAKERY_SmurfetteCake_Instruction_Step05", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMURFETTECAKE_INSTRUCTION_STEP07						= new VOController.sVOInfo("SmurfetteCake/SBAKERY_SmurfetteCake_Instruction_Step07", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMURFETTECAKE_INSTRUCTION_STEP08						= new VOController.sVOInfo("SmurfetteCake/SBAKERY_SmurfetteCake_Instruction_Step08", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMURFETTECAKE_INSTRUCTION_STEP09						= new VOController.sVOInfo("SmurfetteCake/SBAKERY_SmurfetteCake_Instruction_Step09", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMURFETTECAKE_INSTRUCTION_STEP10						= new VOController.sVOInfo("SmurfetteCake/SBAKERY_SmurfetteCake_Instruction_Step10", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMURFETTECAKE_INSTRUCTION_STEP11						= new VOController.sVOInfo("SmurfetteCake/SBAKERY_SmurfetteCake_Instruction_Step11", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMURFETTECAKE_INSTRUCTION_STEP13						= new VOController.sVOInfo("SmurfetteCake/SBAKERY_SmurfetteCake_Instruction_Step13", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMURFETTECAKE_INSTRUCTION_STEP14						= new VOController.sVOInfo("SmurfetteCake/SBAKERY_SmurfetteCake_Instruction_Step14", string.Empty, false, true);
    public static readonly VOController.sVOInfo SMURFETTECAKE_INSTRUCTION_STEP15						= new VOController.sVOInfo("SmurfetteCake/SBAKERY_SmurfetteCake_Instruction_Step15", string.Empty, false, true);
    /// <summary>
    /// The Sprinkles, Stirring and Tilting paths spell instruction in lower case after SBAKERY_,
    /// and Tilting also lower-cases tilt. The literal reaches the constructor unchanged, so these
    /// spellings must be kept exactly when the strings are edited. All six entries use false/true.
    /// </summary>
    public static readonly VOController.sVOInfo INSTRUCTION_SPRINKLES1_VO								= new VOController.sVOInfo("Sprinkles/SBAKERY_instruction_sprinkles1", string.Empty, false, true);
    public static readonly VOController.sVOInfo INSTRUCTION_SPRINKLES2_VO								= new VOController.sVOInfo("Sprinkles/SBAKERY_instruction_sprinkles2", string.Empty, false, true);
    /// <summary>
    /// Stir1 and Stir2 are separate fields. Each pairs its own path with the same false/true flags
    /// as the Sprinkles and Tilting entries around it.
    /// </summary>
    public static readonly VOController.sVOInfo INSTRUCTION_STIR1_VO									= new VOController.sVOInfo("Stirring/SBAKERY_instruction_Stir1", string.Empty, false, true);
    public static readonly VOController.sVOInfo INSTRUCTION_STIR2_VO									= new VOController.sVOInfo("Stirring/SBAKERY_instruction_Stir2", string.Empty, false, true);
    public static readonly VOController.sVOInfo INSTRUCTION_TILT1_VO									= new VOController.sVOInfo("Tilting/SBAKERY_instruction_tilt1", string.Empty, false, true);
    public static readonly VOController.sVOInfo INSTRUCTION_TILT2_VO									= new VOController.sVOInfo("Tilting/SBAKERY_instruction_tilt2", string.Empty, false, true);
    /// <summary>
    /// Every ORDERCOMPLETED_ entry points into Miscellaneous with an Oder spelling in its path and
    /// uses true/false, the same pair as the reaction lines. The field names spell ORDERCOMPLETED.
    /// Search by identifier to find callers, and by the Oder literal to find the path.
    /// </summary>
    public static readonly VOController.sVOInfo ORDERCOMPLETED_GENERIC_FAIL_VO							= new VOController.sVOInfo("Miscellaneous/SBAKERY_OderCompleted_Generic_fail", string.Empty, true, false);
    /// <summary>
    /// The order-completed field names after GENERIC take their suffix from the path's last word.
    /// For example, Miscellaneous/SBAKERY_OderCompleted_Poet becomes ORDERCOMPLETED_POET_VO.
    /// </summary>
    public static readonly VOController.sVOInfo ORDERCOMPLETED_GENERIC_VO								= new VOController.sVOInfo("Miscellaneous/SBAKERY_OderCompleted_Generic", string.Empty, true, false);
    public static readonly VOController.sVOInfo ORDERCOMPLETED_LAZY_VO									= new VOController.sVOInfo("Miscellaneous/SBAKERY_OderCompleted_Lazy", string.Empty, true, false);
    public static readonly VOController.sVOInfo ORDERCOMPLETED_BRAINY_VO								= new VOController.sVOInfo("Miscellaneous/SBAKERY_OderCompleted_Brainy", string.Empty, true, false);
    public static readonly VOController.sVOInfo ORDERCOMPLETED_CLUMSY_VO								= new VOController.sVOInfo("Miscellaneous/SBAKERY_OderCompleted_Generic", string.Empty, true, false);
    public static readonly VOController.sVOInfo ORDERCOMPLETED_PAPA_VO									= new VOController.sVOInfo("Miscellaneous/SBAKERY_OderCompleted_Papa", string.Empty, true, false);
    public static readonly VOController.sVOInfo ORDERCOMPLETED_VANITY_VO								= new VOController.sVOInfo("Miscellaneous/SBAKERY_OderCompleted_Vanity", string.Empty, true, false);
    public static readonly VOController.sVOInfo ORDERCOMPLETED_GROUCHY_VO								= new VOController.sVOInfo("Miscellaneous/SBAKERY_OderCompleted_Grouchy", string.Empty, true, false);
    public static readonly VOController.sVOInfo ORDERCOMPLETED_HANDY_VO									= new VOController.sVOInfo("Miscellaneous/SBAKERY_OderCompleted_Handy", string.Empty, true, false);
    public static readonly VOController.sVOInfo ORDERCOMPLETED_POET_VO									= new VOController.sVOInfo("Miscellaneous/SBAKERY_OderCompleted_Poet", string.Empty, true, false);
    public static readonly VOController.sVOInfo ORDERCOMPLETED_HEFTY_VO									= new VOController.sVOInfo("Miscellaneous/SBAKERY_OderCompleted_Hefty", string.Empty, true, false);
    /// <summary>
    /// From BLEND_VO on, Miscellaneous entries return to false/true. The exceptions are the menu
    /// lines and ORDER_HINT_VO just below, each of which needs its own pair rather than its
    /// neighbour's.
    /// </summary>
    public static readonly VOController.sVOInfo BLEND_VO												= new VOController.sVOInfo("Miscellaneous/SBAKERY_Blend", string.Empty, false, true);
    public static readonly VOController.sVOInfo INTRO_VO												= new VOController.sVOInfo("Miscellaneous/SBAKERY_Intro", string.Empty, false, true);
    public static readonly VOController.sVOInfo KITCHENUPGRADES_VO										= new VOController.sVOInfo("Miscellaneous/SBAKERY_KitchenUpgrades", string.Empty, false, true);
    /// <summary>
    /// The three menu entries don't share one setting. MENU01_VO and MENU04_VO use true/false,
    /// while MENU03_VO between them uses false/false. Apart from NULL_VO, MENU03_VO is the only
    /// entry in the table with both flags false.
    /// </summary>
    public static readonly VOController.sVOInfo MENU01_VO												= new VOController.sVOInfo("Miscellaneous/SBAKERY_Menu01", string.Empty, true, false);
    public static readonly VOController.sVOInfo MENU03_VO												= new VOController.sVOInfo("Miscellaneous/SBAKERY_Menu03", string.Empty, false, false);
    public static readonly VOController.sVOInfo MENU04_VO												= new VOController.sVOInfo("Miscellaneous/SBAKERY_Menu04", string.Empty, true, false);
    /// <summary>
    /// ORDER_HINT_VO uses true/false, unlike ORDERS01_VO on the next line, which uses false/true.
    /// Their paths differ as well: Order_hint versus Orders01.
    /// </summary>
    public static readonly VOController.sVOInfo ORDER_HINT_VO											= new VOController.sVOInfo("Miscellaneous/SBAKERY_Order_hint", string.Empty, true, false);
    public static readonly VOController.sVOInfo ORDERS01_VO												= new VOController.sVOInfo("Miscellaneous/SBAKERY_Orders01", string.Empty, false, true);
    /// <summary>
    /// Every STORE entry, including STORE_PURCHASED_VO, uses false/true. Each numbered field's two
    /// digits match the Store suffix in its path, so STORE10_VO is built from
    /// Miscellaneous/SBAKERY_Store10.
    /// </summary>
    public static readonly VOController.sVOInfo STORE01_VO												= new VOController.sVOInfo("Miscellaneous/SBAKERY_Store01", string.Empty, false, true);
    public static readonly VOController.sVOInfo STORE02_VO												= new VOController.sVOInfo("Miscellaneous/SBAKERY_Store02", string.Empty, false, true);
    public static readonly VOController.sVOInfo STORE03_VO												= new VOController.sVOInfo("Miscellaneous/SBAKERY_Store03", string.Empty, false, true);
    public static readonly VOController.sVOInfo STORE04_VO												= new VOController.sVOInfo("Miscellaneous/SBAKERY_Store04", string.Empty, false, true);
    public static readonly VOController.sVOInfo STORE05_VO												= new VOController.sVOInfo("Miscellaneous/SBAKERY_Store05", string.Empty, false, true);
    public static readonly VOController.sVOInfo STORE07_VO												= new VOController.sVOInfo("Miscellaneous/SBAKERY_Store07", string.Empty, false, true);
    public static readonly VOController.sVOInfo STORE08_VO												= new VOController.sVOInfo("Miscellaneous/SBAKERY_Store08", string.Empty, false, true);
    public static readonly VOController.sVOInfo STORE09_VO												= new VOController.sVOInfo("Miscellaneous/SBAKERY_Store09", string.Empty, false, true);
    public static readonly VOController.sVOInfo STORE10_VO												= new VOController.sVOInfo("Miscellaneous/SBAKERY_Store10", string.Empty, false, true);
    public static readonly VOController.sVOInfo STORE11_VO												= new VOController.sVOInfo("Miscellaneous/SBAKERY_Store11", string.Empty, false, true);
    public static readonly VOController.sVOInfo STORE12_VO												= new VOController.sVOInfo("Miscellaneous/SBAKERY_Store12", string.Empty, false, true);
    public static readonly VOController.sVOInfo STORE13_VO												= new VOController.sVOInfo("Miscellaneous/SBAKERY_Store13", string.Empty, false, true);
    /// <summary>
    /// STORE_PURCHASED_VO shares the Store path stem with the numbered entries but carries a word
    /// suffix instead of digits. Pick it by name, not by number.
    /// </summary>
    public static readonly VOController.sVOInfo STORE_PURCHASED_VO										= new VOController.sVOInfo("Miscellaneous/SBAKERY_Store_Purchased", string.Empty, false, true);
    /// <summary>
    /// The two congratulations entries sit in Miscellaneous even though their names start with
    /// INSTRUCTION_, like the instruction entries in other folders. Both use false/true.
    /// </summary>
    public static readonly VOController.sVOInfo INSTRUCTION_CONGRATULATIONS01_VO						= new VOController.sVOInfo("Miscellaneous/SBAKERY_Instruction_Congratulations01", string.Empty, false, true);
    public static readonly VOController.sVOInfo INSTRUCTION_CONGRATULATIONS02_VO						= new VOController.sVOInfo("Miscellaneous/SBAKERY_Instruction_Congratulations02", string.Empty, false, true);
    /// <summary>
    /// DECORATIONS3 and DECORATIONS4 continue the numbering of INSTRUCTION_DECORATIONS1_VO and
    /// INSTRUCTION_DECORATIONS2_VO, but point into Miscellaneous rather than EdibleDecorations. All
    /// four decoration entries use the same false/true pair, so only the paths differ between the
    /// two groups.
    /// </summary>
    public static readonly VOController.sVOInfo INSTRUCTION_DECORATIONS3_VO								= new VOController.sVOInfo("Miscellaneous/SBAKERY_Instruction_Decorations3", string.Empty, false, true);
    public static readonly VOController.sVOInfo INSTRUCTION_DECORATIONS4_VO								= new VOController.sVOInfo("Miscellaneous/SBAKERY_Instruction_Decorations4", string.Empty, false, true);
}
