-- Stand-in for SQL Server and the FoxPro ODBC data source: sample FoxPro free tables (dir\table) as SQLite tables.
-- "float numeric(p,s)": stored as REAL (sums keep their decimals), served as decimal(p,s).
CREATE TABLE "data\company"(comp_code char(3), comp_name char(40), fin_year char(9), defa_comp logical);
INSERT INTO "data\company" VALUES ('C01', 'Example Telecom Billing', '2026-2027', 1);
CREATE TABLE "C01\mast"(user_id char(10), password char(10), ac_desc char(40), fax char(15), E_mail char(50), Ac_add1 char(50));
INSERT INTO "C01\mast" VALUES ('2001', 'pass2001', '2001-Ravi Kumar', '9876500001', 'ravi@example.test', '12 Park Street'),
    ('2002', 'pass2002', '2002-Asha Mehta', '9876500002', 'asha@example.test', '7 Lake Road');
CREATE TABLE "C01\bill"(Bill_no int, ac_desc char(40), phone_no char(10), "From" date, "to" date, Bill_dt date, Due_date date, slab char(10),
    a_rent float numeric(10,2), call_det char(20), cli char(10), vas1_rem char(20), vas1_amt float numeric(10,2), vas2_rem char(20), vas2_amt float numeric(10,2),
    o_label char(20), pr_b_amt float numeric(10,2), pr_pmt float numeric(10,2), pr_dis float numeric(10,2), pr_bal float numeric(10,2), amt_due float numeric(10,2),
    amt_due_a float numeric(10,2), pr_pmt_dt date);
INSERT INTO "C01\bill" VALUES
    (1, '2001-Ravi Kumar', '2001', '2026-04-01', '2026-04-30', '2026-05-02', '2026-05-16', 'A', 25, 'Itemised', 'Yes', 'Caller tune', 30, '', 0, 'Other', 0, 0, 0, 0, 663.85, 680.85, NULL),
    (2, '2001-Ravi Kumar', '2001', '2026-05-01', '2026-05-31', '2026-06-02', '2026-06-16', 'A', 25, 'Itemised', 'Yes', 'Caller tune', 30, '', 0, 'Other', 663.85, 663.85, 0, 0, 598.90, 614.90, '2026-05-10'),
    (3, '2002-Asha Mehta', '2002', '2026-04-01', '2026-04-30', '2026-05-02', '2026-05-16', 'B', 0, 'Summary', 'No', '', 0, '', 0, 'Other', 0, 0, 0, 0, 413.00, 423.00, NULL);
CREATE TABLE "C01\bill1"(bill_no int, local_pul int, std_pul int, isd_pul int, tot_mtr int, dis_mtr int, curr_mtr int, inter_call int, inc_call int,
    add_amt float numeric(10,2), plan_acall int, plan_call int, rent float numeric(10,2), call_chrg float numeric(10,2), o_charges float numeric(10,2), dis float numeric(10,2),
    tax float numeric(10,2), e_cess float numeric(10,2), p_comm_amt float numeric(10,2), sec float numeric(10,2), ins float numeric(10,2), amount float numeric(10,2));
INSERT INTO "C01\bill1" VALUES
    (1, 420, 85, 3, 508, 100, 408, 12, 140, 0, 100, 308, 250, 308.00, 10, 5, 60.60, 1.25, 0, 0, 0, 663.85),
    (2, 380, 60, 0, 440, 100, 340, 8, 120, 0, 100, 240, 250, 240.00, 10, 0, 89.80, 1.10, 0, 0, 0, 598.90),
    (3, 300, 20, 0, 320, 100, 220, 4, 90, 0, 100, 120, 250, 120.00, 0, 0, 42.50, 0.50, 0, 0, 0, 413.00);
CREATE TABLE "data\incoming"(phone_no char(10), trunk_no char(5), dt datetime, date date, called_no char(15), city_name char(30), durn int, equ_call int, call_amt float numeric(8,2));
INSERT INTO "data\incoming" VALUES
    ('2001', 'T1', '2026-04-03 09:12:40', '2026-04-03', '9822011111', 'Pune', 185, 0, 0),
    ('2001', 'T2', '2026-04-18 17:45:02', '2026-04-18', '9898022222', 'Ahmedabad', 62, 0, 0),
    ('2002', 'T1', '2026-05-06 11:05:10', '2026-05-06', '9824033333', 'Surat', 320, 0, 0);
CREATE TABLE "data\outgoing"(phone_no char(10), trunk_no char(5), dt datetime, date date, called_no char(15), city_name char(30), durn int, equ_call int, call_amt float numeric(8,2));
INSERT INTO "data\outgoing" VALUES
    ('2001', 'T1', '2026-04-02 10:20:00', '2026-04-02', '02025501234', 'Pune', 240, 4, 4.80),
    ('2001', 'T3', '2026-04-15 19:02:33', '2026-04-15', '07926401234', 'Ahmedabad', 95, 2, 2.40),
    ('2001', 'T1', '2026-05-09 08:41:12', '2026-05-09', '02612201234', 'Surat', 600, 10, 12.00),
    ('2002', 'T2', '2026-04-21 13:30:00', '2026-04-21', '01724501234', 'Chandigarh', 150, 3, 3.60),
    ('2002', 'T2', '2026-06-01 16:00:45', '2026-06-01', '02025509876', 'Pune', 30, 1, 1.20);
CREATE TABLE "data\comp_type"(comp_code int, comp_type char(30));
INSERT INTO "data\comp_type" VALUES (1, 'Dead Phone'), (2, 'Noisy Line'), (3, 'Billing Query');
CREATE TABLE "data\comp"(sl_no int, dt datetime, phone_no char(10), ac_desc char(100), comp_type char(30), comp_code int, Line_man char(30), rep_dt date);
INSERT INTO "data\comp" VALUES (1, '2026-04-10 10:15:00', '2001', 'Phone dead since morning', 'Dead Phone', 1, 'Suresh', '2026-04-11'),
    (2, '2026-05-03 16:40:00', '2002', 'Crackling noise on the line', 'Noisy Line', 2, '', NULL);
