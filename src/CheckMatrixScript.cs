/*
 * Sets up one target pattern from a per-level figure id and later tests whether the elements the
 * player has checked match it. Start reads the id for the current level, and SetFigureById sets
 * element_active to false on the elements outside that figure and stores the expected pattern in
 * compare_str. Other code calls PrepareToIdentify, and Update waits out a short timer before
 * running CheckIdentical. CheckIdentical turns the checked state of the still-active elements into
 * a string of 1s and 0s and compares it with compare_str. A match calls RefreshTotalFigureTask on
 * the GameControl object, and a mismatch calls SetCheckMatrixToNextBlock.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckMatrixScript : MonoBehaviour
{
    /// <summary>
    /// Figure number for this level, read once in Start. It selects which branch of SetFigureById
    /// runs, and a value outside 1 to 60 matches none of them.
    /// </summary>
    int figure_id;
    /// <summary>
    /// True while PrepareToIdentify has requested a check that has not run yet. Update clears it
    /// before calling CheckIdentical, so each request gives one check.
    /// </summary>
    bool check_ident;
    /// <summary>
    /// Seconds left before a pending check runs. It only counts down while check_ident is true.
    /// </summary>
    float ident_timer;


    /// <summary>
    /// Expected pattern for the current figure, written by SetFigureById, with one character per
    /// element left active, in list order. Unity serializes this public field, so an inspector
    /// value stays in place when figure_id matches no branch.
    /// </summary>
    public string compare_str = "";

    /// <summary>
    /// Pattern produced by the most recent CheckIdentical call, rebuilt from scratch on every call.
    /// </summary>
    public string check_str = "";


    /// <summary>
    /// Elements in the order that fixes positions in both pattern strings. SetFigureById indexes up
    /// to 24, so the list needs at least 25 entries for figures that touch that index. Reordering
    /// the list changes which element each pattern character refers to.
    /// </summary>
    public List<MatrixElementScript> figure_matrix = new List<MatrixElementScript>();


    /// <summary>
    /// Runs once when the component starts, so GlobalGameSettings.SharedInstance must already exist
    /// and hold the current level by then.
    /// </summary>
    void Start()
    {
       

        // current_level is treated as 1-based: level 1 reads entry 0 of task_figure_id and level 3
        // reads entry 2. A level of 0, or one past the end of the table, is out of range and
        // throws before SetFigureById runs.
        figure_id = GlobalGameSettings.SharedInstance.task_figure_id[GlobalGameSettings.SharedInstance.current_level - 1];



        // Must come after figure_id is set. This is the only call, so the figure stays fixed for
        // the life of this component.
        SetFigureById();


    }


    /// <summary>
    /// Polls each frame for a pending check and does nothing while check_ident is false.
    /// </summary>
    void Update()
    {

        if (check_ident == true)
        {
            // Counts in real frame time. With the 0.1 s delay at 60 frames per second (about
            // 0.0167 s each), the check runs on roughly the sixth frame after the request.
            ident_timer -= Time.deltaTime;
            if (ident_timer <= 0)
            {
                // Cleared before the call, so a new request made during CheckIdentical sets the
                // flag again and is not wiped out afterwards.
                check_ident = false;
                CheckIdentical();

            }
        }
    }

    /// <summary>
    /// Applies the figure for figure_id. Each branch sets element_active to false on some elements
    /// and stores the expected pattern. The branches are separate ifs, but only one can match a
    /// single id. The method only clears flags and never sets one to true, so an element a branch
    /// does not name keeps whatever state it already had. compare_str must have exactly as many
    /// characters as there are active elements, because CheckIdentical adds one character per
    /// active element and compares whole strings.
    /// </summary>
    void SetFigureById()
    {

        // Suppose the list holds 25 elements that all start active. This branch clears ten of them
        // and leaves indices 1, 2, 3, 6, 7, 8, 11, 12, 13, 16, 17, 18, 21, 22, 23 in that order.
        // The 15 characters of compare_str map onto those indices, so its 1s at positions 4, 7 and
        // 10 require elements 7, 12 and 17 to be checked and every other active element to be
        // unchecked.
        if (figure_id == 1)
        {

            figure_matrix[0].element_active = false;
            figure_matrix[5].element_active = false;
            figure_matrix[10].element_active = false;
            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;

            figure_matrix[4].element_active = false;
            figure_matrix[9].element_active = false;
            figure_matrix[14].element_active = false;
            figure_matrix[19].element_active = false;
            figure_matrix[24].element_active = false;



            compare_str = "000010010010000";



        }

        // Ten elements are cleared (0 to 4 and 20 to 24), leaving 15 of a 25-element list, which
        // matches the 15 characters below.
        if (figure_id == 2)
        {

            figure_matrix[0].element_active = false;
            figure_matrix[1].element_active = false;
            figure_matrix[2].element_active = false;
            figure_matrix[3].element_active = false;
            figure_matrix[4].element_active = false;
            figure_matrix[20].element_active = false;
            figure_matrix[21].element_active = false;
            figure_matrix[22].element_active = false;
            figure_matrix[23].element_active = false;
            figure_matrix[24].element_active = false;


            compare_str = "000000111000000";


        }


        // Six elements are cleared, so 19 of 25 remain, the length of this pattern.
        if (figure_id == 3)
        {

            figure_matrix[0].element_active = false;
            figure_matrix[1].element_active = false;
            figure_matrix[5].element_active = false;

            figure_matrix[19].element_active = false;
            figure_matrix[23].element_active = false;
            figure_matrix[24].element_active = false;


            compare_str = "0000010001000100000";


        }

        if (figure_id == 4)
        {

            figure_matrix[3].element_active = false;
            figure_matrix[4].element_active = false;
            figure_matrix[9].element_active = false;

            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;
            figure_matrix[21].element_active = false;


            compare_str = "0000100001000010000";


        }

        // Only three elements are cleared here, so with 25 elements the pattern needs 22
        // characters, which it has.
        if (figure_id == 5)
        {

            figure_matrix[0].element_active = false;
            figure_matrix[1].element_active = false;
            figure_matrix[5].element_active = false;

            compare_str = "0000010001100101000000";


        }

        if (figure_id == 6)
        {

            figure_matrix[3].element_active = false;
            figure_matrix[4].element_active = false;
            figure_matrix[9].element_active = false;

            compare_str = "0000100011000101000000";


        }


        // Clears 19, 23 and 24, leaving 22 elements for a 22-character pattern.
        if (figure_id == 7)
        {

            figure_matrix[19].element_active = false;
            figure_matrix[23].element_active = false;
            figure_matrix[24].element_active = false;


            compare_str = "0000001010011000100000";


        }


        if (figure_id == 8)
        {
            
            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;
            figure_matrix[21].element_active = false;


            compare_str = "0000001010001100010000";


        }

        if (figure_id == 9)
        {

            figure_matrix[3].element_active = false;
            figure_matrix[4].element_active = false;
            figure_matrix[9].element_active = false;

            compare_str = "0000100001000111000000";


        }

        if (figure_id == 10)
        {

            figure_matrix[0].element_active = false;
            figure_matrix[1].element_active = false;
            figure_matrix[5].element_active = false;

            compare_str = "0000010001000111000000";


        }

        if (figure_id == 11)
        {

            figure_matrix[19].element_active = false;
            figure_matrix[23].element_active = false;
            figure_matrix[24].element_active = false;


            compare_str = "0000001110001000100000";


        }

        if (figure_id == 12)
        {

            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;
            figure_matrix[21].element_active = false;


            compare_str = "0000001110001000010000";


        }

        // The indices are listed out of numeric order (0, 5, 4, 9). Each write is independent, so
        // the order has no effect.
        if (figure_id == 13)
        {

            figure_matrix[0].element_active = false;
            figure_matrix[5].element_active = false;
            figure_matrix[4].element_active = false;
            figure_matrix[9].element_active = false;

            compare_str = "000010001000111000000";


        }

        if (figure_id == 14)
        {

            figure_matrix[3].element_active = false;
            figure_matrix[4].element_active = false;
            figure_matrix[23].element_active = false;
            figure_matrix[24].element_active = false;

            compare_str = "000010000111001000000";


        }

        if (figure_id == 15)
        {
            
            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;
            figure_matrix[19].element_active = false;
            figure_matrix[24].element_active = false;

            compare_str = "000000111000100010000";


        }

        if (figure_id == 16)
        {
            
            figure_matrix[0].element_active = false;
            figure_matrix[1].element_active = false;
            figure_matrix[20].element_active = false;
            figure_matrix[21].element_active = false;

            compare_str = "000000100111000010000";


        }

        if (figure_id == 17)
        {
            
            figure_matrix[0].element_active = false;
            figure_matrix[5].element_active = false;
            figure_matrix[10].element_active = false;
            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;

            figure_matrix[19].element_active = false;
            figure_matrix[24].element_active = false;

            compare_str = "000001110100010000";


        }

        // Seven elements are cleared, leaving 18 of 25, which matches the 18 characters below.
        if (figure_id == 18)
        {
           
            figure_matrix[4].element_active = false;
            figure_matrix[9].element_active = false;
            figure_matrix[14].element_active = false;
            figure_matrix[19].element_active = false;
            figure_matrix[24].element_active = false;

            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;

            compare_str = "000011100010010000";


        }

        if (figure_id == 19)
        {
            
            figure_matrix[4].element_active = false;
            figure_matrix[9].element_active = false;
            figure_matrix[14].element_active = false;
            figure_matrix[19].element_active = false;
            figure_matrix[24].element_active = false;

            figure_matrix[0].element_active = false;
            figure_matrix[5].element_active = false;

            compare_str = "000010001011100000";


        }

        if (figure_id == 20)
        {
            
            figure_matrix[0].element_active = false;
            figure_matrix[5].element_active = false;
            figure_matrix[10].element_active = false;
            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;

            figure_matrix[4].element_active = false;
            figure_matrix[9].element_active = false;
            
            compare_str = "000010010001110000";


        }

        if (figure_id == 21)
        {
            
            figure_matrix[3].element_active = false;
            figure_matrix[4].element_active = false;
            figure_matrix[9].element_active = false;


            compare_str = "0000100001001111000000";


        }

        if (figure_id == 22)
        {
            
            figure_matrix[0].element_active = false;
            figure_matrix[5].element_active = false;
            figure_matrix[10].element_active = false;
            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;


            compare_str = "00000100010101100100";


        }

        if (figure_id == 23)
        {
            
            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;
            figure_matrix[21].element_active = false;


            compare_str = "0000001111001000010000";


        }

        if (figure_id == 24)
        {
            
            figure_matrix[0].element_active = false;
            figure_matrix[1].element_active = false;
            figure_matrix[5].element_active = false;

            compare_str = "0000010001100101000010";


        }

        // Eight elements are cleared, leaving 17 of 25, the length of this pattern.
        if (figure_id == 25)
        {
            
            figure_matrix[0].element_active = false;
            figure_matrix[1].element_active = false;
            figure_matrix[19].element_active = false;
            figure_matrix[20].element_active = false;
            figure_matrix[21].element_active = false;
            figure_matrix[22].element_active = false;
            figure_matrix[23].element_active = false;
            figure_matrix[24].element_active = false;

            compare_str = "00100010111000000";


        }

        if (figure_id == 26)
        {
            
            figure_matrix[3].element_active = false;
            figure_matrix[4].element_active = false;
            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;
            figure_matrix[21].element_active = false;
            figure_matrix[22].element_active = false;
            figure_matrix[23].element_active = false;
            figure_matrix[24].element_active = false;

            compare_str = "10001000001110000";


        }

        if (figure_id == 27)
        {
            
            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;

            figure_matrix[3].element_active = false;
            figure_matrix[4].element_active = false;
            figure_matrix[9].element_active = false;
            figure_matrix[14].element_active = false;
            figure_matrix[19].element_active = false;
            figure_matrix[24].element_active = false;

            compare_str = "10001000010010010";


        }

        if (figure_id == 28)
        {
            
            figure_matrix[19].element_active = false;
            figure_matrix[24].element_active = false;

            figure_matrix[0].element_active = false;
            figure_matrix[1].element_active = false;
            figure_matrix[5].element_active = false;
            figure_matrix[10].element_active = false;
            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;

            compare_str = "00100100100010010";


        }

        // Clears the same ten elements as figure 1 but expects a different pattern, so the same
        // active elements must be checked in another arrangement.
        if (figure_id == 29)
        {
            figure_matrix[0].element_active = false;
            figure_matrix[5].element_active = false;
            figure_matrix[10].element_active = false;
            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;
            figure_matrix[4].element_active = false;
            figure_matrix[9].element_active = false;
            figure_matrix[14].element_active = false;
            figure_matrix[19].element_active = false;
            figure_matrix[24].element_active = false;

            compare_str = "000010010010010";


        }

        if (figure_id == 30)
        {
            figure_matrix[0].element_active = false;
            figure_matrix[1].element_active = false;
            figure_matrix[2].element_active = false;
            figure_matrix[3].element_active = false;
            figure_matrix[4].element_active = false;
            figure_matrix[20].element_active = false;
            figure_matrix[21].element_active = false;
            figure_matrix[22].element_active = false;
            figure_matrix[23].element_active = false;
            figure_matrix[24].element_active = false;

            compare_str = "000000111100000";


        }


        if (figure_id == 31)
        {
            figure_matrix[0].element_active = false;
            figure_matrix[1].element_active = false;
            figure_matrix[5].element_active = false;

            figure_matrix[19].element_active = false;
            figure_matrix[23].element_active = false;
            figure_matrix[24].element_active = false;

            compare_str = "0000010001000100100";


        }

        if (figure_id == 32)
        {
            figure_matrix[3].element_active = false;
            figure_matrix[4].element_active = false;
            figure_matrix[9].element_active = false;

            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;
            figure_matrix[21].element_active = false;


            compare_str = "0000100001000010001";


        }

        if (figure_id == 33)
        {
            figure_matrix[0].element_active = false;
            figure_matrix[1].element_active = false;
            figure_matrix[23].element_active = false;
            figure_matrix[24].element_active = false;

            compare_str = "000000100111001000000";


        }

        if (figure_id == 34)
        {
            figure_matrix[3].element_active = false;
            figure_matrix[4].element_active = false;
            figure_matrix[20].element_active = false;
            figure_matrix[21].element_active = false;

            compare_str = "000010000111000010000";


        }


        if (figure_id == 35)
        {
            figure_matrix[0].element_active = false;
            figure_matrix[5].element_active = false;

            figure_matrix[19].element_active = false;
            figure_matrix[24].element_active = false;

            compare_str = "000001100010001100000";


        }

        if (figure_id == 36)
        {
            figure_matrix[4].element_active = false;
            figure_matrix[9].element_active = false;

            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;

            compare_str = "000001100010001100000";


        }

        if (figure_id == 37)
        {
            figure_matrix[0].element_active = false;
            figure_matrix[5].element_active = false;
            figure_matrix[10].element_active = false;
            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;

            figure_matrix[4].element_active = false;
            figure_matrix[9].element_active = false;
            figure_matrix[14].element_active = false;
            figure_matrix[19].element_active = false;
            figure_matrix[24].element_active = false;

            compare_str = "010010010010010";


        }

        if (figure_id == 38)
        {
            figure_matrix[0].element_active = false;
            figure_matrix[1].element_active = false;
            figure_matrix[2].element_active = false;
            figure_matrix[3].element_active = false;
            figure_matrix[4].element_active = false;
            figure_matrix[20].element_active = false;
            figure_matrix[21].element_active = false;
            figure_matrix[22].element_active = false;
            figure_matrix[23].element_active = false;
            figure_matrix[24].element_active = false;

            compare_str = "000001111100000";


        }

        if (figure_id == 39)
        {
            figure_matrix[0].element_active = false;
            figure_matrix[1].element_active = false;
            figure_matrix[5].element_active = false;

            figure_matrix[19].element_active = false;
            figure_matrix[23].element_active = false;
            figure_matrix[24].element_active = false;


            compare_str = "0010010001000100100";


        }

        if (figure_id == 40)
        {
            figure_matrix[3].element_active = false;
            figure_matrix[4].element_active = false;
            figure_matrix[9].element_active = false;

            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;
            figure_matrix[21].element_active = false;


            compare_str = "1000100001000010001";

        }

        // Seven elements are cleared, leaving 18, the length of this pattern.
        if (figure_id == 41)
        {
            figure_matrix[0].element_active = false;
            figure_matrix[1].element_active = false;
            figure_matrix[2].element_active = false;
            figure_matrix[3].element_active = false;
            figure_matrix[4].element_active = false;

            figure_matrix[5].element_active = false;
            figure_matrix[9].element_active = false;
            
            compare_str = "000001000101010001";

        }

        if (figure_id == 42)
        {
            figure_matrix[20].element_active = false;
            figure_matrix[21].element_active = false;
            figure_matrix[22].element_active = false;
            figure_matrix[23].element_active = false;
            figure_matrix[24].element_active = false;

            figure_matrix[15].element_active = false;
            figure_matrix[19].element_active = false;
            

            compare_str = "100010101000100000";

        }

        if (figure_id == 43)
        {
            figure_matrix[0].element_active = false;
            figure_matrix[5].element_active = false;
            figure_matrix[10].element_active = false;
            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;

            figure_matrix[1].element_active = false;
            figure_matrix[21].element_active = false;


            compare_str = "001001001000010001";

        }

        if (figure_id == 44)
        {
            figure_matrix[4].element_active = false;
            figure_matrix[9].element_active = false;
            figure_matrix[14].element_active = false;
            figure_matrix[19].element_active = false;
            figure_matrix[24].element_active = false;

            figure_matrix[3].element_active = false;
            figure_matrix[23].element_active = false;


            compare_str = "100010000100100100";

        }

        // Clears 20 to 24 plus 0 and 4, seven in all, leaving 18 for an 18-character pattern.
        if (figure_id == 45)
        {
            figure_matrix[20].element_active = false;
            figure_matrix[21].element_active = false;
            figure_matrix[22].element_active = false;
            figure_matrix[23].element_active = false;
            figure_matrix[24].element_active = false;

            figure_matrix[0].element_active = false;
            figure_matrix[4].element_active = false;


            compare_str = "010001001111000000";

        }


        if (figure_id == 46)
        {
            figure_matrix[0].element_active = false;
            figure_matrix[1].element_active = false;
            figure_matrix[2].element_active = false;
            figure_matrix[3].element_active = false;
            figure_matrix[4].element_active = false;


            figure_matrix[20].element_active = false;
            figure_matrix[24].element_active = false;


            compare_str = "000000111100100010";

        }

        if (figure_id == 47)
        {

            figure_matrix[0].element_active = false;
            figure_matrix[5].element_active = false;
            figure_matrix[10].element_active = false;
            figure_matrix[15].element_active = false;
            figure_matrix[20].element_active = false;


            figure_matrix[4].element_active = false;
            figure_matrix[24].element_active = false;

            compare_str = "010010001110100000";

        }

        if (figure_id == 48)
        {

            figure_matrix[4].element_active = false;
            figure_matrix[9].element_active = false;
            figure_matrix[14].element_active = false;
            figure_matrix[19].element_active = false;
            figure_matrix[24].element_active = false;


            figure_matrix[0].element_active = false;
            figure_matrix[20].element_active = false;


            compare_str = "000001011100010010";

        }

        if (figure_id == 49)
        {

            figure_matrix[0].element_active = false;
            figure_matrix[4].element_active = false;

            figure_matrix[20].element_active = false;
            figure_matrix[24].element_active = false;

            compare_str = "000001000111000100000";

        }

        // No elements are cleared, so every element keeps its state and the pattern covers all 25
        // positions of a full list.
        if (figure_id == 50)
        {

            compare_str = "0000001010001000101000000";

        }

        // Also clears nothing, so only the expected pattern differs from figure 50.
        if (figure_id == 51)
        {

            compare_str = "0000001110001000111000000";

        }

        // Seven elements are cleared (0 to 5 and 24), so 18 remain, matching the 18 characters
        // below.
        if (figure_id == 52)
        {

            figure_matrix[0].element_active = false;
            figure_matrix[1].element_active = false;
            figure_matrix[2].element_active = false;
            figure_matrix[3].element_active = false;
            figure_matrix[4].element_active = false;
            figure_matrix[5].element_active = false;

            figure_matrix[24].element_active = false;
           
            compare_str = "000000111111000000";

        }

        if (figure_id == 53)
        {

            figure_matrix[0].element_active = false;
            figure_matrix[1].element_active = false;
            figure_matrix[2].element_active = false;
            figure_matrix[3].element_active = false;
            figure_matrix[4].element_active = false;
            figure_matrix[9].element_active = false;

            figure_matrix[20].element_active = false;

            compare_str = "000011100001110000";

        }

        if (figure_id == 54)
        {

            figure_matrix[15].element_active = false;
            figure_matrix[19].element_active = false;
            figure_matrix[20].element_active = false;
            figure_matrix[24].element_active = false;

            compare_str = "000000111000100010010";


        }

        if (figure_id == 55)
        {
            figure_matrix[15].element_active = false;
            figure_matrix[19].element_active = false;
            figure_matrix[20].element_active = false;
            figure_matrix[24].element_active = false;

            compare_str = "100010101000100010010";


        }

        // Only two elements are cleared, so the pattern is 23 characters long.
        if (figure_id == 56)
        {
            figure_matrix[0].element_active = false;
            figure_matrix[1].element_active = false;


            compare_str = "00000010011000110000010";


        }

        if (figure_id == 57)
        {
            figure_matrix[3].element_active = false;
            figure_matrix[4].element_active = false;

            compare_str = "00001000001100011001000";


        }

        if (figure_id == 58)
        {
            figure_matrix[0].element_active = false;
            figure_matrix[5].element_active = false;

            compare_str = "00000110001100100100000";


        }

        if (figure_id == 59)
        {
            figure_matrix[19].element_active = false;
            figure_matrix[24].element_active = false;

            compare_str = "00000100100110001100000";


        }
      
        // This is the last id handled. Any higher id falls through every branch and leaves the
        // elements and compare_str unchanged.
        if (figure_id == 60)
        {
            figure_matrix[20].element_active = false;
            figure_matrix[24].element_active = false;

            compare_str = "00100011101010100100010";


        }


    }

    /// <summary>
    /// Requests a check rather than running it, and Update runs CheckIdentical once 0.1 s has
    /// passed. A second call before then restarts the 0.1 s wait instead of queueing another check.
    /// </summary>
    public void PrepareToIdentify()
    {
        
        check_ident = true;
        ident_timer = 0.1f;

    }

    /// <summary>
    /// Walks figure_matrix in index order. It appends 1 for an active element with element_checked
    /// set and 0 for an active element without it, and inactive elements add nothing. With the
    /// figure 1 layout, if only elements 7, 12 and 17 are checked, the walk yields 000010010010000
    /// and matches. Also checking element 0 adds nothing, since it is inactive. Checking element 1
    /// makes the first character 1, and the match fails.
    /// </summary>
    void CheckIdentical()
    {

        // Reset first so each call builds a new pattern rather than extending the previous one.
        check_str = "";

        for (int k=0; k< figure_matrix.Count; k++)
        {
           if (figure_matrix[k].element_active == true)
            {
                if (figure_matrix[k].element_checked == true)
                {
                    check_str += "1";
                } else
                {
                    check_str += "0";
                }
            }
        }


        // Ordinal whole-string equality, so the length and every position must agree. One extra or
        // missing checked element is enough to take the else branch.
        if (check_str == compare_str)
        {
            // Needs an active object named GameControl that carries a GameControlScript, found by
            // name on each call. GameObject.Find returns null when no active object has that name,
            // and the chained GetComponent then throws.
            GameObject.Find("GameControl").GetComponent<GameControlScript>().RefreshTotalFigureTask();
        } else
        {
            
            // The same GameControl lookup applies on this mismatch path.
            GameObject.Find("GameControl").GetComponent<GameControlScript>().SetCheckMatrixToNextBlock();
        }

      
    }



}
