; KAAVA: sovelluksen aloitustiedosto, jonka vid_vars hakee sovelluksen hakemistosta.
(princ)
